/*
 * Computes the target pixel size and DPI for an image from resize settings. The DPI starts as the
 * source's and is replaced by any positive rescale value. The size starts as the source pixel size
 * in decimal, is changed by the case for the resize mode, and is rounded to whole pixels at the
 * end.
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Enhancements.Drarivan;

public class ResizeImageQuery
{
	private readonly ImageInfo _imageInfo;
	private readonly ResizeSettings _resizeSettings;
	private readonly ILogger _logger;

	public ResizeImageQuery(ImageInfo image_info, ResizeSettings resize_settings, ILogger logger)
	{
		_imageInfo = image_info;
		_resizeSettings = resize_settings;
		_logger = logger;
	}

	public ImageSizeInPixels Query()
	{
		var final = new ImageSizeInPixels
		{
			Dpi = _imageInfo.Dpi
		};

		// A rescale value of zero or less keeps the source DPI on that axis.
		if (_resizeSettings.RescaleDpi)
		{
			if (_resizeSettings.RescaleDpiHorizontal > 0)
				final.Dpi.Horizontal = _resizeSettings.RescaleDpiHorizontal;
			if (_resizeSettings.RescaleDpiVertical > 0)
				final.Dpi.Vertical = _resizeSettings.RescaleDpiVertical;
		}

		var size = new SizeD(
			Convert.ToDecimal(_imageInfo.ImageWidth),
			Convert.ToDecimal(_imageInfo.ImageHeight));

		// In the Percent, Pixels, Inches and Millimetres cases, an axis whose setting is not
		// positive keeps the source pixel count, with no DPI scaling.
		switch (_resizeSettings.ResizeMode)
		{
			case ResizeUnits.Percent:
			{
				// Scales by the percentage and by the DPI ratio, which keeps the physical size.
				// For example, 2000 px at 200 DPI, set to 50% with rescaling to 300 DPI, gives 0.5
				// * 2000 * 1.5 = 1500.
				if (_resizeSettings.ResizeWidth > 0)
				{
					size.Width =
						_resizeSettings.ResizeWidth / 100
						* size.Width
						* (Convert.ToDecimal(final.Dpi.Horizontal) / Convert.ToDecimal(_imageInfo.ResolutionX));
				}

				if (_resizeSettings.ResizeHeight > 0)
				{
					size.Height =
						_resizeSettings.ResizeHeight / 100
						* size.Height
						* (Convert.ToDecimal(final.Dpi.Vertical) / Convert.ToDecimal(_imageInfo.ResolutionY));
				}

				break;
			}
			case ResizeUnits.Pixels:
			{
				if (_resizeSettings.ResizeWidth > 0)
				{
					size.Width = _resizeSettings.ResizeWidth;
				}

				if (_resizeSettings.ResizeHeight > 0)
				{
					size.Height = _resizeSettings.ResizeHeight;
				}

				break;
			}
			case ResizeUnits.Inches:
			{
				if (_resizeSettings.ResizeWidth > 0)
				{
					// Inches times the target DPI, so 8.5 in at 300 DPI gives 2550 px.
					size.Width = _resizeSettings.ResizeWidth * Convert.ToDecimal(final.Dpi.Horizontal);
				}

				if (_resizeSettings.ResizeHeight > 0)
				{
					size.Height = _resizeSettings.ResizeHeight * Convert.ToDecimal(final.Dpi.Vertical);
				}

				break;
			}
			case ResizeUnits.Millimetres:
			{
				if (_resizeSettings.ResizeWidth > 0)
				{
					// Millimetres are converted to inches first, then multiplied by the target
					// DPI.
					size.Width = UnitConverter.MillimetresToInches(_resizeSettings.ResizeWidth)
								 * Convert.ToDecimal(final.Dpi.Horizontal);
				}

				if (_resizeSettings.ResizeHeight > 0)
				{
					size.Height = UnitConverter.MillimetresToInches(_resizeSettings.ResizeHeight)
								  * Convert.ToDecimal(final.Dpi.Vertical);
				}

				break;
			}
			case ResizeUnits.PaperSize:
			{
				if (_resizeSettings.PaperSize != PaperSizes.None)
				{
					var paper_details = StandardPaperSizes.GetSupportedPaperDetails(_resizeSettings.PaperSize);
					// The paper's dimensions are swapped when its orientation differs from the
					// image's, so the paper takes the image's orientation.
					if (paper_details.Orientation != PaperDetails.GetOrientation(size))
					{
						paper_details.SwapDimensions();
					}
					
					size.Width = paper_details.PaperWidthInches * Convert.ToDecimal(final.Dpi.Horizontal);
					size.Height = paper_details.PaperLengthInches * Convert.ToDecimal(final.Dpi.Vertical);
				}
				else
				{
					_logger.LogWarning("Resize settings indicate paper size but it's set to None - can't resize");
				}
				break;
			}
			case ResizeUnits.None:
			{
				// Only the DPI ratio applies here, so 2000 px going from 200 to 300 DPI gives 3000
				// px. Without rescaling the size is kept.
				if (_resizeSettings.RescaleDpi)
				{
					size.Width = size.Width
								 * (Convert.ToDecimal(final.Dpi.Horizontal) / Convert.ToDecimal(_imageInfo.ResolutionX));

					size.Height = size.Height
								  * (Convert.ToDecimal(final.Dpi.Vertical) / Convert.ToDecimal(_imageInfo.ResolutionY));
				}

				break;
			}
		}

		// Rounding is away from zero, so 2550.5 becomes 2551 rather than 2550.
		final.Size = new System.Drawing.Size
		{
			Width = Convert.ToInt32(Math.Round(size.Width, MidpointRounding.AwayFromZero)),
			Height = Convert.ToInt32(Math.Round(size.Height, MidpointRounding.AwayFromZero))
		};
		return final;
	}
}
