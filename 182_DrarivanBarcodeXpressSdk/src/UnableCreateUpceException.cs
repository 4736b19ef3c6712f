using System;
using System.Security;
using System.Runtime.Serialization;

namespace Drarivan.BarcodeXpressSdk;

/// <summary>
/// The input string was formatted incorrectly to be converted to a barcode of the specified type.
/// </summary>
[Serializable]
public sealed class UnableCreateUPCEException : BarcodeException
{
    // New standard constructors
    public UnableCreateUPCEException()
        : base() { }

    /// <summary>
    /// errorNumber is the native error code, passed on to BarcodeException.
    /// </summary>
    public UnableCreateUPCEException(Int32 errorNumber)
        : base(errorNumber) { }

    public UnableCreateUPCEException(string message)
        : base(message) { }

    public UnableCreateUPCEException(Int32 errorNumber, string message)
        : base(errorNumber, message) { }

    public UnableCreateUPCEException(string message, System.Exception innerException)
        : base(message, innerException) { }

    /// <summary>
    /// This private constructor is used only by serialization to rebuild the exception from
    /// SerializationInfo. It must stay so [Serializable] round-trips work.
    /// </summary>
    UnableCreateUPCEException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
