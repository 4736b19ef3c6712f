/*
 * Exception type with the four usual constructors, including the serialization form that passes
 * SerializationInfo and StreamingContext to the base class.
 */
namespace PriraTor.Placeholders
{
    using System;
    using System.Runtime.Serialization;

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

        public PlaceholderCalculationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
