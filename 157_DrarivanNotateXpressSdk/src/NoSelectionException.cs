using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// This exception is thrown when being no selected elements where expected by the user of the SDK.
    /// </summary>
#pragma warning disable CS0618 // Type or member is obsolete
    [Serializable]
#pragma warning restore CS0618 // Type or member is obsolete
    public sealed class NoSelectionException : NotateXpressException
    {
        /// <summary>
        /// Offers the same constructors as the base exception, so an error number, a message or
        /// both can be carried.
        /// </summary>
        public NoSelectionException() { }
        public NoSelectionException(int errorNumber) : base(errorNumber) { }
        public NoSelectionException(string message) : base(message) { }
        public NoSelectionException(int errorNumber, string message) : base(errorNumber, message) { }
        public NoSelectionException(string message, Exception innerException) : base(message, innerException) { }

        #region Exception Serialization
        /// <summary>
        /// Private deserialization constructor used by the runtime to rebuild the exception; it
        /// adds no state of its own.
        /// </summary>
        private NoSelectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
        // GetObjectData is *not* implemented by NoSelectionException, so
        // there is no need for the FullTrust Demand for UnmanagedCode.  The
        // base class implementation of GetObjectData will do nothing but call
        // its base class implementation.
        #endregion

    }
}
