/*
 * Sealed NotateXpressException subtype with no members of its own, so catching by type is the only
 * way to tell it apart. Every constructor forwards its arguments to the base unchanged, and the
 * private one serves deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Drarivan.NotateXpressSdk
{
	[Serializable]
	public sealed class InvalidWindowHandleException : NotateXpressException
	{
		#region Constructors

		public InvalidWindowHandleException() : base()
		{
		}


		public InvalidWindowHandleException(int errorNumber) : base(errorNumber)
		{
		}


		public InvalidWindowHandleException(string message) : base(message)
		{
		}


		public InvalidWindowHandleException(int errorNumber, string message) : base(errorNumber, message)
		{
		}


		public InvalidWindowHandleException(string message, Exception innerException) : base(message, innerException)
		{
		}


private InvalidWindowHandleException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion
	}
}
