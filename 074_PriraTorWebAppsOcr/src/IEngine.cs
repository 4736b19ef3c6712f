using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Ocr.Extensions;
using PriraTor.WebApps.Ocr.Recognition;

namespace PriraTor.WebApps.Ocr
{
	/// <summary>
	/// Provides an interface for the ocr engine
	/// </summary>
	public interface IEngine : IDisposable
	{
		/// <summary>
		/// Performs OCR on the supplied TIFF page stream
		/// </summary>
		/// <param name="tiff_page_stream">Single page tiff object from the MemoryStream</param>
		/// <returns>List of recognised words</returns>
		List<PriraTor.WebApps.Ocr.Recognition.RecognitionWord> OcrTiffPage(MemoryStream tiff_page_stream);

		/// <summary>
		/// Performs OCR on the supplied page image stream (TIFF or PNG)
		/// </summary>
		/// <param name="image_stream">Single page image, read from its current position</param>
		/// <returns>List of recognised words</returns>
		Task<List<PriraTor.WebApps.Ocr.Recognition.RecognitionWord>> OcrImageAsync(Stream image_stream);

		/// <summary>
		/// Determines the rotation required to correct the ocr page
		/// </summary>
		/// <param name="tiff_page_stream">Single page tiff object from the MemoryStream</param>
		/// <returns>Tuple containing rotation and degree</returns>
		(int, float) DeterminePageRotation(MemoryStream tiff_page_stream);

		/// <summary>
		/// Determines the skew of a scanned tiff
		/// </summary>
		/// <param name="tiff_page_stream">Single page tiff object from the MemoryStream</param>
		/// <returns>Tuple containing skew of the image and image size</returns>
		(float Angle, float Confidence, Size NewImageSize) DeskewTiffImage(MemoryStream tiff_page_stream);

	}

	/// <summary>
	/// Abstracts factory method for ocr engine constructor parameters
	/// </summary>
	public interface IEngineFactory
	{
		/// <summary>
		/// Each call returns a new engine, and the caller must dispose it because IEngine is
		/// IDisposable.
		/// </summary>
		IEngine Create();
	}
}
