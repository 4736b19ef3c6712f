/*
 * Sealed NotateXpressException subtype that adds nothing beyond its type, so a catch block can
 * single out this case. Each constructor forwards its arguments unchanged to the base, and the
 * private one is for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Drarivan.NotateXpressSdk
{
	[Serializable]
	public sealed class InvalidWangTypeException : NotateXpressException
	{
		#region Constructors

		public InvalidWangTypeException() : base()
		{
		}


		public InvalidWangTypeException(int errorNumber) : base(errorNumber)
		{
		}


		public InvalidWangTypeException(string message) : base(message)
		{
		}


		public InvalidWangTypeException(int errorNumber, string message) : base(errorNumber, message)
		{
		}


		public InvalidWangTypeException(string message, Exception innerException) : base(message, innerException)
		{
		}


private InvalidWangTypeException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion
	}
}
