using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// This exception is thrown when being no current layer where expected by the user of the SDK.
    /// </summary>
#pragma warning disable CS0618 // Type or member is obsolete
    [Serializable]
#pragma warning restore CS0618 // Type or member is obsolete
    public sealed class NoCurrentLayerException : NotateXpressException
    {
        /// <summary>
        /// Offers the same constructors as the base exception, so an error number, a message or
        /// both can be carried.
        /// </summary>
        public NoCurrentLayerException() {}
        public NoCurrentLayerException(int errorNumber) : base(errorNumber) { }
        public NoCurrentLayerException(string message) : base(message) { }
        public NoCurrentLayerException(int errorNumber, string message) : base(errorNumber, message) { }
        public NoCurrentLayerException(string message, Exception innerException) : base(message, innerException) { }

        #region Exception Serialization
        /// <summary>
        /// Private deserialization constructor used by the runtime to rebuild the exception; it
        /// adds no state of its own.
        /// </summary>
        private NoCurrentLayerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
        // GetObjectData is *not* implemented by NoCurrentLayerException, so
        // there is no need for the FullTrust Demand for UnmanagedCode.  The
        // base class implementation of GetObjectData will do nothing but call
        // its base class implementation.
        #endregion

    }
}
