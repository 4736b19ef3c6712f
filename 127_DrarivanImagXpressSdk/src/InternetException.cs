/*
 * Exception type for failures in internet operations; it adds no members and passes every
 * constructor argument straight to ImagXpressException.
 */
using System;
using System.Runtime.Serialization;

namespace Drarivan.ImagXpressSdk;

// Exception thrown if an error occurs while using a Internet operation.
[Serializable]
public sealed class InternetException : ImagXpressException
{
    public InternetException()
    {
    }

    public InternetException(Result result) : base(result)
    {
    }

    public InternetException(string message) : base(message)
    {
    }

    public InternetException(Result result, string message) : base(result, message)
    {
    }

    public InternetException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public InternetException(Result result, string message, Exception innerException) : base(result, message, innerException)
    {
    }

    /// <summary>
    /// Private because the class is sealed; invoked during deserialization.
    /// </summary>
    private InternetException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
