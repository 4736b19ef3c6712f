/*
 * Declares a sealed BarcodeException subtype that keeps no state of its own: each constructor
 * passes its error number, message or inner exception unchanged to the base constructor of the
 * same shape.
 */
using System;
using System.Security;
using System.Runtime.Serialization;

namespace Drarivan.BarcodeXpressSdk;

/// <summary>
/// The requested barcode type is not supported by the SDK.
/// </summary>
[Serializable]
public sealed class UnsupportBarcodeTypeException : BarcodeException
{
    // New standard constructors
    public UnsupportBarcodeTypeException()
        : base() { }

    public UnsupportBarcodeTypeException(Int32 errorNumber)
        : base(errorNumber) { }

    public UnsupportBarcodeTypeException(string message)
        : base(message) { }

    public UnsupportBarcodeTypeException(Int32 errorNumber, string message)
        : base(errorNumber, message) { }

    public UnsupportBarcodeTypeException(string message, System.Exception innerException)
        : base(message, innerException) { }

    /// <summary>
    /// Private, and used only when a serialized instance is rebuilt through the base class.
    /// </summary>
    UnsupportBarcodeTypeException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
