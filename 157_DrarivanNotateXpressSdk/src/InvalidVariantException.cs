/*
 * Sealed NotateXpressException subtype that adds no state or behaviour and is told apart only by
 * its type. Every constructor passes its arguments unchanged to the base, and the private one is
 * used when a serialized instance is rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace Drarivan.NotateXpressSdk
{
	[Serializable]
	public sealed class InvalidVariantException : NotateXpressException
	{
		#region Constructors

		public InvalidVariantException() : base()
		{
		}


		public InvalidVariantException(int errorNumber) : base(errorNumber)
		{
		}


		public InvalidVariantException(string message) : base(message)
		{
		}


		public InvalidVariantException(int errorNumber, string message) : base(errorNumber, message)
		{
		}


		public InvalidVariantException(string message, Exception innerException) : base(message, innerException)
		{
		}


private InvalidVariantException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion
	}
}
