/*
 * Reads magnetic-ink text lines from a device-independent bitmap handle using a MICR reader and an
 * imaging runtime. The constructor creates and unlocks both runtimes once. PerformRecognition
 * loads the bitmap through the imaging runtime and passes it to the reader's field analysis. It
 * then keeps only characters within a height range and builds per-line strings with the lowest
 * character confidence. Dispose releases both runtimes.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.MicrXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Core.Recognition.Cheque;

public class MicrRecognition : IDisposable
{
	private const int MicrUnlockCode1 = 0;
	private const int MicrUnlockCode2 = 0;
	private const int MicrUnlockCode3 = 0;
	private const int MicrUnlockCode4 = 0;

	private readonly ILogger _logger;
	/// <summary>
	/// Assigned in InitialiseAndUnlockRuntimes; it can remain null there because exceptions are
	/// caught.
	/// </summary>
	private MicrXpress _micrXpress;
	private ImagXpress _imagXpress;
	private bool _isDisposed;


	/// <summary>
	/// Initialises and unlocks the MicrXpress and ImagXpress runtimes.
	/// </summary>
	[MemberNotNull(nameof(_micrXpress))]
	[MemberNotNull(nameof(_imagXpress))]
	private void InitialiseAndUnlockRuntimes()
	{
		// Cleared first, so a runtime that is never created stays null; Dispose checks both fields
		// for null.
		_micrXpress = null;
		_imagXpress = null;

		try
		{
			_logger.LogDebug("Initialising MicrXpress");
			_micrXpress = new MicrXpress();

			_logger.LogDebug("Unlocking MicrXpress runtime");
			_micrXpress.Licensing.UnlockRunTime(
									MicrUnlockCode1,
									MicrUnlockCode2,
									MicrUnlockCode3,
									MicrUnlockCode4);

			_logger.LogDebug("Initialising ImagXpress");
			_imagXpress = new ImagXpress();

			_logger.LogDebug("Unlocking ImagXpress runtime");
			ExternalLicensingProxy.Instance.Unlock(_imagXpress);
		}
		catch (Exception ex)
		{
			// Exceptions are logged and not rethrown, so the constructor returns even when
			// creating or unlocking a runtime fails.
			_logger.LogError("{ex}", ex);
		}
	}


	/// <summary>
	/// Initialise instance of MicrRecognition class.
	/// </summary>
	public MicrRecognition(ILogger logger)
	{
		_logger = logger;
		InitialiseAndUnlockRuntimes();
	}


	/// <summary>
	/// Performs recognition.
	/// </summary>
	/// <param name="hdib">A pointer to the HDIB image. The caller must ensure that this is
	/// valid for the duration of the call</param>
	/// <param name="recognition_options">Options</param>
	/// <param name="recognition_result">The results</param>
	/// <returns>true on success</returns>
	public bool PerformRecognition(IntPtr hdib, MicrOptions recognition_options, out MicrResult recognition_result)
	{
		// This default value is what the caller receives alongside false if anything below throws.
		recognition_result = default(MicrResult);

		try
		{
			_logger.LogInformation("Loading hDIB: {hDIB}", hdib);
		   
			// The using declaration disposes the loaded image when the method exits.
			using var imageX = ImageX.FromHdib(_imagXpress, hdib, true);
		
			_logger.LogInformation("Performing MICR recognition on hDIB");
			TextBlockResult microTextBlockResult = _micrXpress.Reader.AnalyzeField(imageX.ToHdib(false));
				
			if (microTextBlockResult != null  && microTextBlockResult.NumberTextLines > 0)
			{
				_logger.LogInformation("{count} text lines detected", microTextBlockResult.NumberTextLines);
				recognition_result.TextLines = new string[microTextBlockResult.NumberTextLines];
				// Starts at 100 and only ever decreases. A read whose characters all fail the
				// height filter keeps 100 with empty line strings.
				recognition_result.Confidence = 100;

				for (var i = 0; i < microTextBlockResult.NumberTextLines; i++)
				{
					TextLineResult text_line = microTextBlockResult.TextLine(i);
					recognition_result.TextLines[i] = string.Empty;
					for (var j = 0; j < text_line.NumberCharacters; j++)
					{
						CharacterResult character_result = text_line.Character(j);
						// Both bounds are exclusive. With minimum 10 and maximum 40, heights 10
						// and 40 are skipped and only 11 to 39 contribute text and confidence.
						if (character_result.Area.Height > recognition_options.MinimumCharacterHeight &&
							character_result.Area.Height < recognition_options.MaximumCharacterHeight)
						{
							// Null characters in the reader's text become '@', so they stay
							// visible in the line string.
							recognition_result.TextLines[i] += character_result.Text.Replace(Convert.ToChar(0), '@');
							// The result is the minimum across all lines. For example, accepted
							// characters at 92 and 78 give 78.
							recognition_result.Confidence = Math.Min(recognition_result.Confidence, character_result.Confidence);
						}
					}
				}
			}
			else
			{
				_logger.LogInformation("No text lines detected");
				// Null lines with zero confidence mark an empty read, which still returns true.
				// False comes only from an exception.
				recognition_result.TextLines = null;
				recognition_result.Confidence = 0;
			}

			return true;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			return false;
		}
	}



	/// <summary>
	/// Dispose pattern implementation.
	/// </summary>
	/// <param name="disposing">Dispose</param>
	protected virtual void Dispose(bool disposing)
	{
		if (!_isDisposed)
		{
			if (disposing)
			{
				// Null-conditional calls cover runtimes left null when initialisation failed.
				_micrXpress?.Dispose();
				_imagXpress?.Dispose();
			}

			// Set even when disposing is false, so any later call does nothing.
			_isDisposed = true;
		}
	}

	public void Dispose()
	{
		Dispose(true);
	}
}
