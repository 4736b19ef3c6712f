/*
 * Exception type that ErrorHandler.HandleError throws for most settings-file failures, codes 7027
 * to 7033, 7035, 7036 and 7039; each constructor only forwards its arguments to TwainProException.
 */
using System;

using System.Runtime.Serialization;


namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A problem occurred while applying the capability settings. 
	/// </summary>
    [Serializable()]
    public sealed class LoadSettingsException : TwainProException 
    {
		public LoadSettingsException() : base()
		{}

		public LoadSettingsException(int errorNumber) : base(errorNumber)
		{}
				
		public LoadSettingsException (string message): base(message){}

		public LoadSettingsException (int errorNumber, string message) : base(errorNumber, message){}

		public LoadSettingsException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// serialization formatter finds it by reflection.
		/// </summary>
		private LoadSettingsException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
