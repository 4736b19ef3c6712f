/*
 * Disposable unit of OCR work that recognises words or detects clockwise rotation, either from an
 * ImagXpress image or from a numbered page of a stream, and reports recognition limits.
 */
using System;
using System.IO;
using Drarivan.ImagXpressSdk;
using PriraTor.Recognition.Text;
using JetBrains.Annotations;

namespace PriraTor.Ocr;

[PublicAPI]
public interface IOcrProviderScope
		: IDisposable
	{
		RecognitionWord[] RecogniseText(ImageX image, OcrRecognitionOptions options);

		RecognitionWord[] RecogniseText(Stream stream, int page_number, OcrRecognitionOptions options, bool leave_open = false);

		DegreesClockwise DetectRotation(ImageX image);

		DegreesClockwise DetectRotation(Stream stream, int page_number, bool leave_open = false);
		
		IOcrRecognitionLimits QueryLimits();
	}
