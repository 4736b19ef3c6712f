/*
 * An exception type with no members of its own, where each constructor passes its arguments
 * unchanged to the matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Text.Placeholders
{
    public class PlaceholderCalculationException : Exception
    {
        public PlaceholderCalculationException()
        {
        }

        public PlaceholderCalculationException(string message) : base(message)
        {
        }

        public PlaceholderCalculationException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Gives the serialized state to the Exception base constructor, which restores the message
        /// and inner exception from it.
        /// </summary>
        public PlaceholderCalculationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
