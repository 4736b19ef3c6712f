/*
 * Exception type that ErrorHandler.HandleError throws for code 7013, when an FTP transfer fails;
 * each constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// Something went wrong with the FTP transfer.  
	/// </summary>
    [Serializable()]
    public sealed class FtpTransferException : TwainProException 
    {
		public FtpTransferException() : base()
		{}

		public FtpTransferException(int errorNumber) : base(errorNumber)
		{}

		public FtpTransferException (string message): base(message){}

		public FtpTransferException (int errorNumber, string message) : base(errorNumber, message){}

		public FtpTransferException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// formatter finds it by reflection.
		/// </summary>
		private FtpTransferException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
