using System;
using System.IO;
using PriraTor.Recognition.Text;
using Drarivan.ImagXpressSdk;

namespace PriraTor.Ocr;

/// <summary>
/// Owns one provider scope and disposes it exactly once; requests are not guarded after disposal
/// and go straight to the provider scope.
/// </summary>
public sealed class OcrServiceScope
		: IDisposable
	{
		private readonly IOcrProviderScope _ocrProviderScope;
		
		private bool _isDisposed;

		internal OcrServiceScope(IOcrProviderScope ocr_provider_scope)
		{
			_ocrProviderScope = ocr_provider_scope;
		}
		
		public RecognitionWord[] RecogniseText(ImageX image, OcrRecognitionOptions options)
		{
			return _ocrProviderScope.RecogniseText(image, options);
		}

		/// <summary>
		/// leave_open is passed through for the provider to decide whether the stream is closed
		/// after reading.
		/// </summary>
		public RecognitionWord[] RecogniseText(Stream stream, int page_number, OcrRecognitionOptions options,bool leave_open = false)
		{
			return _ocrProviderScope.RecogniseText(stream, page_number, options, leave_open);
		}

		/// <summary>
		/// Detect the number of degrees to rotate an image clockwise, to fix
		/// its OCR properties.
		/// </summary>
		public DegreesClockwise DetectRotation(ImageX image)
		{
			return _ocrProviderScope.DetectRotation(image);
		}

		/// <summary>
		/// The one-based PageNumber can refer to a page in a multi-page file.
		/// </summary>
		public DegreesClockwise DetectRotation(Stream stream, int page_number, bool leave_open = false)
		{
			return _ocrProviderScope.DetectRotation(stream, page_number, leave_open);
		}

		public IOcrRecognitionLimits QueryLimits()
		{
			return _ocrProviderScope.QueryLimits();
		}
		
		/// <summary>
		/// The _isDisposed flag makes repeat Dispose calls harmless; the provider scope is released
		/// only on the disposing path, as there is no finaliser.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				if (disposing)
				{
					_ocrProviderScope.Dispose();
				}
				
				_isDisposed = true;
			}
		}

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			// No finaliser is declared, so this call has no effect today but stays correct if one
			// is added.
			GC.SuppressFinalize(this);
		}
	}
