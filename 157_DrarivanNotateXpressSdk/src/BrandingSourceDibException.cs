using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>Represents an error matching BRANDING_SOURCE_DIB, which occurs when a branding element hasn't been located.</summary>
    [Serializable]
    public sealed class BrandingSourceDibException : NotateXpressException
    {

        /// <summary>Initializes a new instance of the <see cref="BrandingSourceDibException"/> class.</summary>
        public BrandingSourceDibException() { }


        /// <summary>Returns a <see cref="BrandingSourceDibException"/> object using the specified error number.</summary>
        /// <param name="errorNumber">The error number.</param>
        public BrandingSourceDibException(int errorNumber) : base(errorNumber) { }


        /// <summary>Returns a <see cref="BrandingSourceDibException"/> object using the specified error message.</summary>
        /// <param name="message">The custom message to display.</param>
        public BrandingSourceDibException(string message) : base(message) { }


        /// <summary>Returns a <see cref="BrandingSourceDibException"/> object using the specified error number and custom error message.</summary>
        /// <param name="message">The custom message to display.</param>
        /// <param name="errorNumber">The error number.</param>
        public BrandingSourceDibException(int errorNumber, string message) : base(errorNumber, message) { }


        /// <summary>Returns a <see cref="BrandingSourceDibException"/> object using the specified error message and a reference to the inner exception that caused this exception.</summary>
        /// <param name="message">The custom message to display.</param>
        /// <param name="innerException">The handle to the inner exception that caused this exception.</param>
        public BrandingSourceDibException(string message, Exception innerException) : base(message, innerException) { }


        /// <summary>
        /// Serialization constructor kept so that the [Serializable] attribute can rebuild the
        /// exception.
        /// </summary>
        private BrandingSourceDibException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
