/*
 * Exception type that ErrorHandler.HandleError throws for code 7010, when no image is available;
 * each constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// No image available to SaveToClipboard.   
	/// </summary>
    [Serializable()]
    public sealed class ImageNotAvailableException : TwainProException 
	{
		public ImageNotAvailableException() : base()
		{}

		public ImageNotAvailableException(int errorNumber) : base(errorNumber)
		{}

		public ImageNotAvailableException (string message): base(message){}

		public ImageNotAvailableException (int errorNumber, string message) : base(errorNumber, message){}

		public ImageNotAvailableException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// formatter finds it by reflection.
		/// </summary>
		private ImageNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context) {}

	}
}
