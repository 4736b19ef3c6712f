using System;
using System.Security;
using System.Runtime.Serialization;

namespace Drarivan.BarcodeXpressSdk;

/// <summary>
/// The BarcodeXpress SDK does not support the format of the provided stream.
/// </summary>
[Serializable]
public sealed class StreamParseErrorException : BarcodeException
{
    // New standard constructors
    public StreamParseErrorException()
        : base() { }

    /// <summary>
    /// errorNumber is the native error code, passed on to BarcodeException.
    /// </summary>
    public StreamParseErrorException(Int32 errorNumber)
        : base(errorNumber) { }

    public StreamParseErrorException(string message)
        : base(message) { }

    public StreamParseErrorException(Int32 errorNumber, string message)
        : base(errorNumber, message) { }

    public StreamParseErrorException(string message, System.Exception innerException)
        : base(message, innerException) { }

    /// <summary>
    /// This private constructor is used only by serialization to rebuild the exception from
    /// SerializationInfo. It must stay so [Serializable] round-trips work.
    /// </summary>
    StreamParseErrorException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
