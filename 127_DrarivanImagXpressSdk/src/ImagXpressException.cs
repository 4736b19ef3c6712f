/*
 * Base exception type for the library, able to carry a Result code alongside the usual message and
 * inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Drarivan.ImagXpressSdk;

// Base exception class for ImagXpress.
public class ImagXpressException : Exception
{
    /// <summary>
    /// Left at the enum's default value when a constructor without a Result is used.
    /// </summary>
    private Result _result;

    public ImagXpressException()
    {
    }

    public ImagXpressException(Result result)
    {
        _result = result;
    }

    public ImagXpressException(string message) : base(message)
    {
    }

    public ImagXpressException(Result result, string message) : base(message)
    {
        _result = result;
    }

    public ImagXpressException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ImagXpressException(Result result, string message, Exception innerException) : base(message, innerException)
    {
        _result = result;
    }

    protected ImagXpressException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }


    public Result Result => _result;

    /// <summary>
    /// Same code as Result, exposed as its integer value.
    /// </summary>
    public int Number => (int)_result;
}
