using System;
using System.Runtime.Serialization;

namespace Drarivan.NotateXpressSdk {

	/// <summary>
	/// The exception that is thrown when there are problems in creating the group,
	/// i.e. when an AddGroup or InsertGroup method fails.
	/// </summary>
	[Serializable()]
	public sealed class GroupCreationException : NotateXpressException {
		/// <summary>
		/// Constructor with no parameters
		/// </summary>
		public GroupCreationException() { } // Parameterless constructor

		/// <summary>
		/// Constructor with the error number parameter.
		/// </summary>
		/// <param name="errorNumber">Error number to use for this exception.</param>
		public GroupCreationException(int errorNumber) : base (errorNumber) { }
		
		/// <summary>
		/// Constructor with the message parameter.
		/// </summary>
		/// <param name="message">Message string to use for this exception.</param>
		public GroupCreationException(string message) : base (message) { }
		
		/// <summary>
		/// Constructor with the error number and message parameters.
		/// </summary>
		/// <param name="errorNumber">Error number to use for this exception.</param>
		/// <param name="message">Message string to use for this exception.</param>
		public GroupCreationException(int errorNumber, string message) : base (errorNumber, message) { }

		/// <summary>
		/// Constructor with the message and innerException parameters.
		/// </summary>
		/// <param name="message">Message string.</param>
		/// <param name="innerException"></param>
		public GroupCreationException(string message, Exception innerException) :
			base(message, innerException) { }
		// Deserialization Constructor
		private GroupCreationException(SerializationInfo info, StreamingContext context) :
			base(info, context) { }
	}
}
