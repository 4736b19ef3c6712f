using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Error opening file Exception
	/// </summary>
	[Serializable]
    public sealed class XmlGeneralException : NotateXpressException
	{
        /// <summary>
        /// Initializes a new instance of XmlGeneralException.
        /// </summary>
		public XmlGeneralException()
		{
		}

        /// <summary>
        /// Keeps the native error number and takes the message from the base class.
        /// </summary>
        public XmlGeneralException(int errorNumber)
            : base(errorNumber)
        {
        }


		/// <summary>
		/// Initializes a new instance of XmlGeneralException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		public XmlGeneralException(string message) : base(message)
		{

		}
        /// <summary>
        /// ErrorHandler uses this overload with the number 3009.
        /// </summary>
        public XmlGeneralException(int errorNumber, string message)
            : base(errorNumber, message)
        {
        }

		/// <summary>
		/// Initializes a new instance of XmlGeneralException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		/// <param name="innerException">Inner Exception generating this exception</param>
		public XmlGeneralException(string message,Exception innerException) : base(message,innerException)
		{

		}

		/// <summary>
		/// Constructs a new instance of the XmlGeneralException class with serialized data.
		/// </summary>
		private XmlGeneralException(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
	}
}
