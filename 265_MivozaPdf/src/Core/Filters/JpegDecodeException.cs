using System;

namespace Mivoza.Pdf.Core.Filters
{
	/// <summary>
	/// Exception, thrown when JPEG decode process fails.
	/// </summary>
	public class JpegDecodeException : Mivoza.Pdf.Imaging.PdfImageDecodeException
	{
		/// <summary>
		/// The message is passed unchanged to the base image-decode exception.
		/// </summary>
		public JpegDecodeException(string message)
			: base(message)
		{

		}
	}
}
