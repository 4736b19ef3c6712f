using System;

namespace Mivoza.Pdf.Imaging.Gif
{
	/// <summary>
	/// Exception that occurs when a GIF image cannot be properly decoded.
	/// </summary>
	public class GifDecodeException : PdfImageDecodeException
	{
		/// <summary>
		/// Initializes a new instance of the GifDecodeException class.
		/// </summary>
		/// <param name="message">Message that describes the exception.</param>
		public GifDecodeException(string message) : base(message)
		{

		}
	}
}
