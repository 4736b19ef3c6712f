/*
 * Exception type that ErrorHandler.HandleError throws for code 7020, when a property or method
 * can't be used in the current state; each constructor only forwards its arguments to the matching
 * TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// The property or method is not available at this time.
	/// </summary>
    [Serializable()]
    public sealed class PropertyOrMethodNotAvailableException : TwainProException 
    {
		public PropertyOrMethodNotAvailableException() : base()
		{}

		public PropertyOrMethodNotAvailableException(int errorNumber) : base(errorNumber)
		{}
		
		public PropertyOrMethodNotAvailableException (string message): base(message){}

		public PropertyOrMethodNotAvailableException (int errorNumber, string message) : base(errorNumber, message){}

		public PropertyOrMethodNotAvailableException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// serialization formatter finds it by reflection.
		/// </summary>
		private PropertyOrMethodNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context) {}

	}
}
