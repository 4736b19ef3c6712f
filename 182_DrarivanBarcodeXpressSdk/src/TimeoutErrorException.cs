using System;
using System.Security;
using System.Runtime.Serialization;

namespace Drarivan.BarcodeXpressSdk;

/// <summary>
/// The search for barcodes has timed out. This can happen if the barcode has very few bars or if you turn all the barcode types on in the SDK at once.
/// </summary>
[Serializable]
public sealed class TimeoutErrorException : BarcodeException
{
    // New standard constructors
    public TimeoutErrorException()
        : base() { }

    /// <summary>
    /// errorNumber is the native error code, passed on to BarcodeException.
    /// </summary>
    public TimeoutErrorException(Int32 errorNumber)
        : base(errorNumber) { }

    public TimeoutErrorException(string message)
        : base(message) { }

    public TimeoutErrorException(Int32 errorNumber, string message)
        : base(errorNumber, message) { }

    public TimeoutErrorException(string message, System.Exception innerException)
        : base(message, innerException) { }

    /// <summary>
    /// This private constructor is used only by serialization to rebuild the exception from
    /// SerializationInfo. It must stay so [Serializable] round-trips work.
    /// </summary>
    TimeoutErrorException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
