using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.PrintProSdk
{
	/// <summary>
	/// Exception class for <see cref="Exception">PrintProException</see> errors.
	/// </summary>
	[Serializable]
	public sealed class SetupDialogFailedException : PrintProException
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SetupDialogFailedException() : base() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorNumber"></param>
		public SetupDialogFailedException(int errorNumber) : base(errorNumber){}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message"></param>
		public SetupDialogFailedException(string message) : base(message) { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorNumber"></param>
		/// <param name="message"></param>
		public SetupDialogFailedException(int errorNumber, string message) : base(errorNumber, message) { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public SetupDialogFailedException(string message, Exception innerException) : base(message, innerException) { }
		// Constructor needed for serialization.
		private SetupDialogFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
