/*
 * Estimates a scanned image's DPI by matching its pixel size against known paper sizes at
 * candidate resolutions, then fills in missing DPI on images with that estimate or with one
 * remembered from an earlier call. It also copies .ssf scanner settings files into an ANSI-encoded
 * temporary file. Each method logs exceptions and returns a fallback instead of throwing: 0 for
 * estimates, the original path for the conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using PriraTor.Drawing;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PageOrientations = PriraTor.Drawing.PaperOrientation;

namespace PriraTor.Scanning;

internal class ScanningUtil(ILogger logger)
{
	private readonly ILogger _logger = logger;


	public ScanningUtil()
		: this(NullLogger.Instance)
	{
	}


	internal int EstimateImageResolution(int image_height, int image_width)
	{
		try
		{
			List<PaperDetails> paper_sizes =
			[
				StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4),
				StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.Letter),
				StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.Legal),
				StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A3),
				StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A5),
			];

			List<int> resolutions =
			[
				150,
				200,
				300,
				400
			];

			// A new list is built on each call because the private overload swaps dimensions on
			// these PaperDetails objects.
			return EstimateImageResolution(image_height, image_width, paper_sizes, resolutions);
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}

		return 0;
	}


	private int EstimateImageResolution(int image_height, int image_width, List<PaperDetails> paper_details, List<int> resolutions)
	{
		try
		{
			foreach (PaperDetails pd in paper_details)
			{
				// Each paper is first turned to the image's orientation, worked out from its width
				// and height, so a landscape image is compared with landscape sizes.
				if (pd.Orientation != PaperDetails.GetOrientation(image_width, image_height))
				{
					pd.SwapDimensions();
				}
			}

			// Resolutions form the outer loop, so the lowest fitting resolution is returned, and
			// within it the first fitting paper in list order.
			foreach (int res in resolutions)
			{
				foreach (PaperDetails pd in paper_details)
				{
					//98.75% of expected length
					int imageHeightMin = Convert.ToInt32(pd.PaperLength * res * 0.9875M);
					//100.6% of expected length
					int imageHeightMax = Convert.ToInt32(pd.PaperLength * res * 1.006M);

					if (image_height >= imageHeightMin && image_height <= imageHeightMax)
					{
						//98.75% of expected width
						int imageWidthMin = Convert.ToInt32(pd.PaperWidth * res * 0.9875M);
						//100.6% of expected width
						int imageWidthMax = Convert.ToInt32(pd.PaperWidth * res * 1.006M);

						if (image_width >= imageWidthMin && image_width <= imageWidthMax)
						{
							_logger.LogInformation("Paper size estimated as {name}, {orientation}, {resolution} dpi", pd.PaperName,
								pd.Orientation == PageOrientations.Portrait ? "portrait" : "landscape", res);

							return res;
						}
					}
				}
			}
		}
		catch(Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}

		// Zero means that no paper and resolution fitted, or that an error occurred.
		return 0;
	}


	/// <summary>
	/// Uses the same matching with only Legal and NinePointFourSix at 200 to 400 dpi, and serves as
	/// the second attempt when the general estimate returns 0.
	/// </summary>
	internal int EstimateMinolta7000ImageResolution(int image_height, int image_width)
	{
		try
		{
			List<PaperDetails> paper_sizes =
			[
				StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.Legal),
		
				StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.NinePointFourSix),
			];

			List<int> resolutions =
			[
				200,
				300,
				400
			];

			return EstimateImageResolution(image_height, image_width, paper_sizes, resolutions);
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}

		return 0;
	}


	internal string ConvertScannerIniFileFromUnicodeToAnsi(IScanContext scan_context, string input_file)
	{
		try
		{
			//our scanner iniileis are normally in Unicode
			//convert to ANSI for the scanner software
			if (PathUtil.FileHasExtension(input_file, "ssf"))
			{
				string output_file = scan_context.GenerateTempFilePath("ini");
				_logger.LogInformation($"Converting scanner inifile {input_file} from unicode to ansi in temporary file {output_file}");
				// The source is read as UTF-16 and written in the current culture's ANSI code
				// page; only .ssf files are converted.
				string content = File.ReadAllText(input_file, Encoding.Unicode);
				// Registering the code-pages provider lets GetEncoding return ANSI code pages, so
				// it must run before that call.
				Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
				File.WriteAllText(output_file, content, Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage));
				return output_file;
			}
			else
			{
				return input_file;
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			//don't fail, just don't convert to ANSI
			return input_file;
		}
	}


	/// <summary>
	/// The ref last_resolution carries a resolution between calls: it is set after each estimate
	/// and reused for later images when estimation is turned off.
	/// </summary>
	internal void FixScannedImageResUnits(IScannedImage image, bool estimate_using_page_size, ref int last_resolution)
	{
		try
		{
			// Estimation and DPI update run only when the horizontal or vertical DPI is zero.
			if (image.HorizontalResolution == 0 || image.VerticalResolution == 0)
			{
				if (estimate_using_page_size)
				{
					int estimated_resolution = EstimateImageResolution(image.Height, image.Width);

					if (estimated_resolution == 0)  //try minolta
					{
						estimated_resolution = EstimateMinolta7000ImageResolution(image.Height, image.Width);
					}

					_logger.LogInformation($"Estimated Scanned Resolution Setting = {estimated_resolution} dpi.");

					if (estimated_resolution == 0)
					{
						_logger.LogWarning("Unable to determine the resolution of the scanned image. Please setup the PriraTor Scanner Resolution " +
							"setting to match that of the scanner creating the images)");
					}

					// This is recorded even when it is 0, which clears any earlier value, so the
					// image's DPI is left unset.
					last_resolution = estimated_resolution; //record the last resolution
				}

				//sometimes needed if the image does not contain this information
				//use the last estimated resolution to update the missing information
				if (last_resolution > 0)
				{
					//when scanning from ADF, the resolutions are often set to 0
					image.SetDpi(last_resolution, last_resolution);
				}
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}

	}
}
