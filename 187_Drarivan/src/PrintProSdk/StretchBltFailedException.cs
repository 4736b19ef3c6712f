using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.PrintProSdk
{
	/// <summary>
	/// Exception class for <see cref="Exception">PrintProException</see> errors.
	/// </summary>
	[Serializable]
	public sealed class StretchBltFailedException : PrintProException
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public StretchBltFailedException() : base() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorNumber"></param>
		public StretchBltFailedException(int errorNumber) : base(errorNumber){}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message"></param>
		public StretchBltFailedException(string message) : base(message) { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorNumber"></param>
		/// <param name="message"></param>
		public StretchBltFailedException(int errorNumber, string message) : base(errorNumber, message) { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public StretchBltFailedException(string message, Exception innerException) : base(message, innerException) { }
		// Constructor needed for serialization.
		private StretchBltFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
