using System;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Imaging.Png
{
	/// <summary>
	/// Exception that occurs when a PNG image cannot be properly decoded.
	/// </summary>
	public class PngDecodeException : PdfImageDecodeException
	{
		/// <summary>
		/// Initializes a new instance of the PngDecodeException class.
		/// </summary>
		/// <param name="message">Message that describes the exception.</param>
		public PngDecodeException(System.String message) : base(message)
		{

		}
	}
}
