/*
 * An exception type built the same way as the calculation one, which can be caught separately from
 * it because it is a distinct type.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Text.Placeholders
{
    public class PlaceholderSyntaxException : Exception
    {
        public PlaceholderSyntaxException()
        {
        }

        public PlaceholderSyntaxException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as InnerException while giving this one its own message.
        /// </summary>
        public PlaceholderSyntaxException(string message, Exception inner) : base(message, inner)
        {
        }

        public PlaceholderSyntaxException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
