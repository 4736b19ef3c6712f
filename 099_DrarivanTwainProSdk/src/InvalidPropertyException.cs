using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
      /// <summary>
	/// An invalid property was used in a function where it is not allowed.
	/// </summary>
    [Serializable()]
    public sealed class InvalidPropertyException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7016.
		/// </summary>
		public InvalidPropertyException() : base()
		{}

		public InvalidPropertyException(int errorNumber) : base(errorNumber)
		{}
		
		public InvalidPropertyException (string message): base(message){}

		public InvalidPropertyException (int errorNumber, string message) : base(errorNumber, message){}

		public InvalidPropertyException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private InvalidPropertyException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
