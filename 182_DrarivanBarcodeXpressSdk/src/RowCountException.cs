using System;
using System.Security;
using System.Runtime.Serialization;

namespace Drarivan.BarcodeXpressSdk;

/// <summary>
/// Indicates that the row count of a 2D barcode cannot be detected. This may indicate a damaged barcode.
/// </summary>
[Serializable]
public sealed class RowCountException : BarcodeException
{
    // New standard constructors
    public RowCountException()
        : base() { }

    /// <summary>
    /// errorNumber is the native error code, passed on to BarcodeException.
    /// </summary>
    public RowCountException(Int32 errorNumber)
        : base(errorNumber) { }

    public RowCountException(string message)
        : base(message) { }

    public RowCountException(Int32 errorNumber, string message)
        : base(errorNumber, message) { }

    public RowCountException(string message, System.Exception innerException)
        : base(message, innerException) { }

    /// <summary>
    /// This private constructor is used only by serialization to rebuild the exception from
    /// SerializationInfo. It must stay so [Serializable] round-trips work.
    /// </summary>
    RowCountException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
