/*
 * An exception type with the four conventional constructors (empty, message, message with inner
 * exception, and serialization), each passing straight to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Placeholders;

public class PlaceholderSyntaxException : Exception
{
    public PlaceholderSyntaxException()
    {
    }

    public PlaceholderSyntaxException(string message) : base(message)
    {
    }

    public PlaceholderSyntaxException(string message, Exception inner) : base(message, inner)
    {
    }

    public PlaceholderSyntaxException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
