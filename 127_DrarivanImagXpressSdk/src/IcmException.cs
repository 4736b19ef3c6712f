using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Provides information for Image Color Matching exceptions.
	/// </summary>
	[Serializable]
	public sealed class IcmException : ImagXpressException
	{
		/// <summary>
		/// Initialize a new instance of the <see cref="IcmException"/> class.
		/// </summary>
		public IcmException ()
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="IcmException"/> class with a specific <see cref="Result"/>.
		/// </summary>
		/// <param name="result">The <see cref="Result"/> associated with the exception.</param>
		public IcmException (Result result) : base (result)
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="IcmException"/> class with a specific error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public IcmException (string message) : base (message)
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="IcmException"/> class with a specific <see cref="Result"/> and error message.
		/// </summary>
		/// <param name="result">The <see cref="Result"/> associated with the exception.</param>
		/// <param name="message">The message that describes the error.</param>
		public IcmException (Result result, string message) : base (result, message)
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="IcmException"/> class with a specific error message and a reference
		/// to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the exception.</param>
		public IcmException (string message, Exception innerException) : base (message, innerException)
		{
		}
		
		/// <summary>
		/// Initialize a new instance of the <see cref="IcmException"/> class with a specific <see cref="Result"/>, error message and a reference
		/// to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="result">The <see cref="Result"/> associated with the exception.</param>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the exception.</param>
		public IcmException (Result result, string message, Exception innerException) : base (result, message, innerException)
		{
		}
		
		/// <summary>
		/// The runtime calls this constructor when it deserializes the exception; it must keep
		/// exactly this signature. Because the class is sealed, no derived type needs it, so it can
		/// stay private. Any state added to this class would also have to be restored here.
		/// </summary>
		private IcmException (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context)
		{
		}
   }
}
