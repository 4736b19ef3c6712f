using System;

namespace Drarivan.NotateXpressSdk;

/// <summary>
/// Exception indicating that something went wrong when handling the TmsAnnotationBadVersion.
/// </summary>
[Serializable]
public sealed class TmsAnnotationBadVersionException : NotateXpressException
{
    /// <summary>
    /// Initializes a new instance of the NotateTMSAnnotationBadVersionException exception class.
    /// </summary>
    public TmsAnnotationBadVersionException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the NotateTMSAnnotationBadVersionException exception class
    /// with a specified error code.
    /// </summary>
    /// <param name="errorNumber">The <see href="ErrorCodes.htm">NotateXpress® error code</see> for this error.</param>
    public TmsAnnotationBadVersionException(int errorNumber)
        : base(errorNumber)
    {
    }

    /// <summary>
    /// Initializes a new instance of the NotateTMSAnnotationBadVersionException exception class with
    /// a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public TmsAnnotationBadVersionException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the NotateTMSAnnotationBadVersionException exception class
    /// with a specific error code and error message.
    /// </summary>
    /// <param name="errorNumber">The <see href="ErrorCodes.htm">NotateXpress® error code</see> for this error.</param>
    /// <param name="message">The message that describes the error.</param>
    public TmsAnnotationBadVersionException(int errorNumber, string message)
        : base(errorNumber, message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the NotateTMSAnnotationBadVersionException exception class with
    /// a specific error message and a reference to the inner exception that is the cause of the error.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The <see cref="Exception"/> that caused the error.</param>
    public TmsAnnotationBadVersionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the NotateTMSAnnotationBadVersionException.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data.</param>
    /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    private TmsAnnotationBadVersionException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
