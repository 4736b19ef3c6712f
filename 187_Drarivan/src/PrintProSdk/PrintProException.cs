using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.PrintProSdk
{
	/// <summary>
	/// Custom exception class for the control.
	/// </summary>
	[Serializable]
	public class PrintProException : ApplicationException
	{
		/// <summary>
		/// Holds the worker error code. The constructors that take no number leave it at zero, so a
		/// zero ErrorNumber does not mean the worker reported success.
		/// </summary>
		private int errorNumber;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PrintProException() : base() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="number"></param>
		/// <param name="message"></param>
		public PrintProException(int number, string message) : base(message) {
			// Keeps the worker's error code so callers can branch on it without parsing the
			// message.
			errorNumber = number;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="number"></param>
		public PrintProException(int number) : base() {
			errorNumber = number;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message"></param>
		public PrintProException(string message) : base(message) { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="inner"></param>
		public PrintProException(string message, Exception inner) : base(message,inner) { }

		#region + public properties +

		/// <summary>	
		/// The number associated with the error.
		/// An error number.		
		/// </summary>
		/// <value>An error number.</value>
		#region + ErrorNumber +
		public int ErrorNumber
		{
			get { return(errorNumber); }
		}
		#endregion + ErrorNumber +
		#endregion + public properties +


		/// <summary>
		/// Serialization constructor used by the sealed derived exceptions; the error number is not
		/// written to the serialized data, so it comes back as zero.
		/// </summary>
		protected PrintProException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
