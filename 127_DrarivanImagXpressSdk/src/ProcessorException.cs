using System;
using System.Runtime.Serialization;

namespace Drarivan.ImagXpressSdk;

// Exceptions thrown by the Processor class.
[Serializable]
public sealed class ProcessorException : ImagXpressException
{
    /// <summary>
    /// Sealed, so this type only passes its arguments to ImagXpressException; each overload matches
    /// one base constructor.
    /// </summary>
    public ProcessorException() { }

    public ProcessorException(Result result) : base(result) { }

    public ProcessorException(string message) : base(message) { }

    public ProcessorException(Result result, string message) : base(result, message) { }

    public ProcessorException(string message, Exception innerException) : base(message, innerException) { }

    public ProcessorException(Result result, string message, Exception innerException) : base(result, message, innerException) { }

    /// <summary>
    /// Used only by serialization to rebuild the exception; private because the class is sealed.
    /// </summary>
    private ProcessorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
