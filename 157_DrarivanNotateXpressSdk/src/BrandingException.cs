using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>Represents an error that occurs during branding.</summary>
    [Serializable]
    public sealed class BrandingException : NotateXpressException
    {
        /// <summary>Initializes a new instance of the <see cref="BrandingException"/> class.</summary>
        public BrandingException() { }


        /// <summary>Returns a <see cref="BrandingException"/> object using the specified error number.</summary>
        /// <param name="errorNumber">The error number.</param>
        public BrandingException(int errorNumber) : base(errorNumber) { }


        /// <summary>Returns a <see cref="BrandingException"/> object using the specified error message.</summary>
        /// <param name="message">The custom message to display.</param>
        public BrandingException(string message) : base(message) { }


        /// <summary>Returns a <see cref="BrandingException"/> object using the specified error number and custom error message.</summary>
        /// <param name="message">The custom message to display.</param>
        /// <param name="errorNumber">The error number.</param>
        public BrandingException(int errorNumber, string message) : base(errorNumber, message) { }


        /// <summary>Returns a <see cref="BrandingException"/> object using the specified error message and a reference to the inner exception that caused this exception.</summary>
        /// <param name="message">The custom message to display.</param>
        /// <param name="innerException">The handle to the inner exception that caused this exception.</param>
        public BrandingException(string message, Exception innerException) : base(message, innerException) { }


        /// <summary>
        /// Serialization constructor used when the exception is deserialized; private because the
        /// class is sealed.
        /// </summary>
        private BrandingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
