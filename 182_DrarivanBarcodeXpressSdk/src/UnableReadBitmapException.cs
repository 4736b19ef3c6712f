using System;
using System.Security;
using System.Runtime.Serialization;

namespace Drarivan.BarcodeXpressSdk;

/// <summary>
/// The system was unable to read the provided Bitmap object, or it was invalid.
/// </summary>
[Serializable]
public sealed class UnableReadBitmapException : BarcodeException
{
    // New standard constructors
    public UnableReadBitmapException()
        : base() { }

    /// <summary>
    /// errorNumber is the native error code, passed on to BarcodeException.
    /// </summary>
    public UnableReadBitmapException(Int32 errorNumber)
        : base(errorNumber) { }

    public UnableReadBitmapException(string message)
        : base(message) { }

    public UnableReadBitmapException(Int32 errorNumber, string message)
        : base(errorNumber, message) { }

    public UnableReadBitmapException(string message, System.Exception innerException)
        : base(message, innerException) { }

    /// <summary>
    /// This private constructor is used only by serialization to rebuild the exception from
    /// SerializationInfo. It must stay so [Serializable] round-trips work.
    /// </summary>
    UnableReadBitmapException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
