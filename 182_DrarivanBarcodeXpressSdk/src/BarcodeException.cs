using System;
using System.Runtime.Serialization;

namespace Drarivan.BarcodeXpressSdk
{
	/// <summary>
	/// Base of the barcode engine's exceptions; ErrorNumber is the engine's result code, 0 when none
	/// was given.
	/// </summary>
	[Serializable]
	public class BarcodeException : Exception
	{
		private readonly int _errorNumber;

		public BarcodeException()
		{}

		public BarcodeException(int errorNumber)
		{
			_errorNumber = errorNumber;
		}

		public BarcodeException(string message) : base(message)
		{}

		public BarcodeException(int errorNumber, string message) : base(message)
		{
			_errorNumber = errorNumber;
		}

		public BarcodeException(string message, Exception innerException) :
		base(message, innerException)
		{}

		// for deserialization only
		protected BarcodeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public int ErrorNumber => _errorNumber;
	}
}
