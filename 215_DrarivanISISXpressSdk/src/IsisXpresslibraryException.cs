/*
 * Base class for the ISISXpress exceptions, adding a numeric error code alongside the message.
 */
using System;

namespace Drarivan.ISISXpressSdk
{
	[Serializable()]
	public class IsisXpressLibraryException : System.ApplicationException
	{
		int lclerrorNumber;
		public IsisXpressLibraryException() : base()
		{}

		/// <summary>
		/// This constructor keeps a code but takes no message, so the message stays the framework
		/// default.
		/// </summary>
		public IsisXpressLibraryException(int errorNumber)
		{
			lclerrorNumber = errorNumber;
		}
		public IsisXpressLibraryException(string message) : base(message)
		{}

		public IsisXpressLibraryException(int errorNumber, string message) : base(message)
		{
			lclerrorNumber = errorNumber;
		}

		public IsisXpressLibraryException(string message, System.Exception innerException) : base(message, innerException)
		{}

		protected IsisXpressLibraryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{}

		/// <summary>
		/// Number is zero when the exception is built through a constructor that takes no code.
		/// </summary>
		public int Number
		{
			get{ return lclerrorNumber;}
		}
	}

}
