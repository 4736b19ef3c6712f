using System;
using System.Runtime.Serialization;
using Drarivan.Loader.Net;

namespace Drarivan.PrintProSdk
{ 
// Exception thrown when the Net_CreateCompatibleDevice method returns an error.
// 
[Serializable()]
public sealed class CannotCreateCompatibleDeviceException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotCreateCompatibleDeviceException.
public CannotCreateCompatibleDeviceException():  base() {}
// Constructs a new exception with the specified error number.
public CannotCreateCompatibleDeviceException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotCreateCompatibleDeviceException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotCreateCompatibleDeviceException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotCreateCompatibleDeviceException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotCreateCompatibleDeviceException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotCreateCompatibleDeviceException



// Exception thrown when the Net_CreateOverlay method returns an error.
// 
[Serializable()]
public sealed class CannotCreateOverlayException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotCreateOverlayException.
public CannotCreateOverlayException():  base() {}
// Constructs a new exception with the specified error number.
public CannotCreateOverlayException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotCreateOverlayException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotCreateOverlayException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotCreateOverlayException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotCreateOverlayException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotCreateOverlayException



// Exception thrown when the Net_GetDefaultPrinter method returns an error.
// 
[Serializable()]
public sealed class CannotGetDefaultPrinterException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotGetDefaultPrinterException.
public CannotGetDefaultPrinterException():  base() {}
// Constructs a new exception with the specified error number.
public CannotGetDefaultPrinterException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotGetDefaultPrinterException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotGetDefaultPrinterException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotGetDefaultPrinterException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotGetDefaultPrinterException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotGetDefaultPrinterException



// Exception thrown when the Net_GetErrorMessage method returns an error.
// 
[Serializable()]
public sealed class CannotGetErrorMessageException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotGetErrorMessageException.
public CannotGetErrorMessageException():  base() {}
// Constructs a new exception with the specified error number.
public CannotGetErrorMessageException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotGetErrorMessageException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotGetErrorMessageException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotGetErrorMessageException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotGetErrorMessageException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotGetErrorMessageException



// Exception thrown when the Net_GetMetafileDC method returns an error.
// 
[Serializable()]
public sealed class CannotGetMetafileDCException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotGetMetafileDCException.
public CannotGetMetafileDCException():  base() {}
// Constructs a new exception with the specified error number.
public CannotGetMetafileDCException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotGetMetafileDCException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotGetMetafileDCException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotGetMetafileDCException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotGetMetafileDCException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotGetMetafileDCException



// Exception thrown when the Net_GetPrinterProperty method or Net_GetPrinterPropertyEx method returns an error.
// 
[Serializable()]
public sealed class CannotGetPrinterPropertyException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotGetPrinterPropertyException.
public CannotGetPrinterPropertyException():  base() {}
// Constructs a new exception with the specified error number.
public CannotGetPrinterPropertyException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotGetPrinterPropertyException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotGetPrinterPropertyException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotGetPrinterPropertyException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotGetPrinterPropertyException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotGetPrinterPropertyException



// Exception thrown when the Net_OpenPrinter method returns an error.
// 
[Serializable()]
public sealed class CannotOpenPrinterException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotOpenPrinterException.
public CannotOpenPrinterException():  base() {}
// Constructs a new exception with the specified error number.
public CannotOpenPrinterException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotOpenPrinterException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotOpenPrinterException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotOpenPrinterException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotOpenPrinterException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotOpenPrinterException



// Exception thrown when the Net_SetPrinterProperty method returns an error.
// 
[Serializable()]
public sealed class CannotSetPrinterPropertyException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotSetPrinterPropertyException.
public CannotSetPrinterPropertyException():  base() {}
// Constructs a new exception with the specified error number.
public CannotSetPrinterPropertyException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotSetPrinterPropertyException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotSetPrinterPropertyException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotSetPrinterPropertyException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotSetPrinterPropertyException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotSetPrinterPropertyException



// Exception thrown when the Net_WriteToPrinter method returns an error.
// 
[Serializable()]
public sealed class CannotWriteToPrinterException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.CannotWriteToPrinterException.
public CannotWriteToPrinterException():  base() {}
// Constructs a new exception with the specified error number.
public CannotWriteToPrinterException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public CannotWriteToPrinterException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public CannotWriteToPrinterException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public CannotWriteToPrinterException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private CannotWriteToPrinterException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // CannotWriteToPrinterException



// Exception thrown when the Net_Print method returns an error because the document has already been started.
// 
[Serializable()]
public sealed class DocumentAlreadyStartedException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.DocumentAlreadyStartedException.
public DocumentAlreadyStartedException():  base() {}
// Constructs a new exception with the specified error number.
public DocumentAlreadyStartedException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public DocumentAlreadyStartedException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public DocumentAlreadyStartedException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public DocumentAlreadyStartedException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private DocumentAlreadyStartedException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // DocumentAlreadyStartedException



// Exception thrown when the Net_Print method returns an error because the document has not been started and it is not the first or last page.
// 
[Serializable()]
public sealed class DocumentNotStartedException: PrintProException {
// Constructs a new Drarivan.PrintProSdk.DocumentNotStartedException.
public DocumentNotStartedException():  base() {}
// Constructs a new exception with the specified error number.
public DocumentNotStartedException(int errorNumber):  base (errorNumber) {}
// Constructs a new exception with the specified message.
public DocumentNotStartedException(string message):  base (message) {}
// Constructs a new exception with the specified error number and the specified message.
public DocumentNotStartedException(int errorNumber, string message):  base (errorNumber, message) {}
// Constructs a new exception with the specified message and the specified inner exception.
public DocumentNotStartedException(string message, Exception innerException):  base (message, innerException) {}
/// <summary>
/// Used only by runtime deserialization; private because the class is sealed.
/// </summary>
private DocumentNotStartedException(SerializationInfo info, StreamingContext context):  base(info, context) {} // except when serializing
} // DocumentNotStartedException


} // Drarivan.PrintProSdk
