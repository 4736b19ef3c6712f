/*
 * Sealed NotateXpressException subtype used to report a missing item; Layer's user-data lookups,
 * for example, raise Error_ItemNotFound. Each constructor forwards to the base unchanged, and the
 * private one serves deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Drarivan.NotateXpressSdk
{
	[Serializable]
	public sealed class ItemNotFoundException : NotateXpressException
	{
		#region Constructors

		public ItemNotFoundException() : base()
		{
		}


		public ItemNotFoundException(int errorNumber) : base(errorNumber)
		{
		}


		public ItemNotFoundException(string message) : base(message)
		{
		}


		public ItemNotFoundException(int errorNumber, string message) : base(errorNumber, message)
		{
		}


		public ItemNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}


private ItemNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion
	}
}
