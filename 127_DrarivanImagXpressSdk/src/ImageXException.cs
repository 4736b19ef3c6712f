using System;
using System.Runtime.Serialization;

namespace Drarivan.ImagXpressSdk;

// Exceptions thrown by the ImageX class.
[Serializable]
public sealed class ImageXException : ImagXpressException
{
    /// <summary>
    /// Sealed, so this type only passes its arguments to ImagXpressException; each overload matches
    /// one base constructor.
    /// </summary>
    public ImageXException() { }

    public ImageXException(Result result) : base(result) { }

    public ImageXException(string message) : base(message) { }

    public ImageXException(Result result, string message) : base(result, message) { }

    public ImageXException(string message, Exception innerException) : base(message, innerException) { }

    public ImageXException(Result result, string message, Exception innerException) : base(result, message, innerException) { }

    /// <summary>
    /// Used only by serialization to rebuild the exception; private because the class is sealed.
    /// </summary>
    private ImageXException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
