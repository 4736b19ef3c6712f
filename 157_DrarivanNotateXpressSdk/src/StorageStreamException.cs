using System;
using System.Runtime.Serialization;

namespace Drarivan.NotateXpressSdk 
{
    /// <summary>
    /// This exception is thrown when an error occurs with storage stream methods save and load document .
    /// </summary>
    [Serializable]
    public sealed class StorageStreamException : NotateXpressException 
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public StorageStreamException() 
		{
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="errorNumber">The error code number</param>
        public StorageStreamException(int errorNumber) : base(errorNumber)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The error message number</param>
        public StorageStreamException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="errorNumber">The error code number</param>
        /// <param name="message">The error message number</param>
        public StorageStreamException(int errorNumber, string message) : base(errorNumber, message)
        {

        }

        /// <summary>
        /// Constructor
        ///</summary>
        ///<param name="message">The error message number</param>
        ///<param name="innerException">Inner Exception which caused this exception to be thrown</param>
        public StorageStreamException(string message, Exception innerException) 
					: base(message, innerException)
			{
			}		

		/// <summary>
		/// Private deserialization constructor used by the serialization infrastructure; it passes
		/// the stored state to the base exception and can stay private because the class is sealed.
		/// </summary>
		private StorageStreamException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}
}
