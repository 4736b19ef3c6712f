/*
 * Exception type for ImageXView errors that adds no members; each constructor forwards its Result,
 * message and inner exception unchanged to ImagXpressException.
 */
using System;
using System.Runtime.Serialization;

namespace Drarivan.ImagXpressSdk;

// Exceptions thrown by ImageXView control.
[Serializable]
public sealed class ImageXViewException : ImagXpressException
{
    public ImageXViewException() { }

    public ImageXViewException(Result result) : base(result) { }

    public ImageXViewException(string message) : base(message) { }

    public ImageXViewException(Result result, string message) : base(result, message) { }

    public ImageXViewException(string message, Exception innerException) : base(message, innerException) { }

    public ImageXViewException(Result result, string message, Exception innerException) : base(result, message, innerException) { }

    /// <summary>
    /// Private because the class is sealed; used by serialization.
    /// </summary>
    private ImageXViewException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
