/*
 * Resizes a processor's image and sets its resolution to the target that ResizeImageQuery
 * computes, reporting Success or NoChange. Enhance first corrects the source image information
 * with ImageInfoResolutionFixerDefault, then computes the target size and DPI, and resizes only
 * when the pixel size or the DPI differs. ResizeRequiredCondition runs the same computation on
 * supplied image info, so a caller can decide beforehand. ResizeEnabled checks the settings alone,
 * and ResizeMessage builds the log line.
 */
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using Microsoft.Extensions.Logging;
using ImagXpressSdk = Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan;

public class ResizeEnhancement : IProcessorEnhancement
{
	private readonly ILogger _logger;

	private ResizeSettings _resizeSettings;

	public string Name => "Resize Image";
	public bool RequiresUndo => false;

	public ResizeEnhancement(ResizeSettings resize_settings, ILogger logger)
	{
		_resizeSettings = resize_settings;
		_logger = logger;
	}

	/// <summary>
	/// The settings alone decide this. DPI rescaling always enables it; otherwise mode None
	/// disables it, and Percent at 100 by 100 disables it because the size would stay the same.
	/// </summary>
	public static bool ResizeEnabled(ResizeSettings resize_settings)
	{
		if (resize_settings.RescaleDpi)
			return true;

		if (resize_settings.ResizeMode == ResizeUnits.None)
			return false;

		if ((resize_settings.ResizeMode == ResizeUnits.Percent) 
			&& (resize_settings.ResizeWidth == 100) 
			&& (resize_settings.ResizeHeight == 100))
			return false;
			
		return true;
	}

	public ResizeSettings ResizeSettings()
	{
		// A deep copy lets callers change the returned settings without affecting this
		// enhancement.
		return _resizeSettings.DeepClone();
	}

	public IEnhancementResult Enhance(ImagXpressSdk.ImagXpress imagxpress, ImagXpressSdk.Processor processor)
	{
		var sourceImageInfo = new ImageInfoResolutionFixerDefault(
			new ImageInfoFromImageX(processor.Image),
			_logger).Query();

		var newImageSize = new ResizeImageQuery(sourceImageInfo, _resizeSettings, _logger).Query();

		// A change of DPI alone still counts, so Resize is called with the unchanged pixel size
		// and the image gets the new resolution.
		if (ImageSizeWillChange(sourceImageInfo, newImageSize))
		{
			var changingMessage = ResizeMessage(sourceImageInfo, newImageSize, _resizeSettings);
			_logger.LogInformation(changingMessage);

			var dim = new SizeF(
				Convert.ToSingle(newImageSize.Dpi.Horizontal),
				Convert.ToSingle(newImageSize.Dpi.Vertical));

			// The resolution is set after resizing, in inch units, to the DPI that the target
			// pixel size was computed for.
			processor.Resize(newImageSize.Size, ImagXpressSdk.ResizeType.Quality);
			processor.Image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
			processor.Image.Resolution.Precision = 0;
			processor.Image.Resolution.Dimensions = dim;

			_logger.LogDebug("Resized");

			return new EnhancementResult(EnhancementOutcome.Success, Name);
		}

		return new EnhancementResult(EnhancementOutcome.NoChange, Name);
	}

	/// <summary>
	/// True when the width, height, horizontal DPI or vertical DPI differs. For example, the same
	/// 2000x3000 pixels going from 200 to 300 DPI still returns true.
	/// </summary>
	private static bool ImageSizeWillChange(ImageInfo image_info, ImageSizeInPixels new_image_size)
	{
		return (new_image_size.Size.Width != image_info.ImageWidth)
			   || (new_image_size.Size.Height != image_info.ImageHeight)
			   || (new_image_size.Dpi.Horizontal != image_info.ResolutionX)
			   || (new_image_size.Dpi.Vertical != image_info.ResolutionY);
	}

	public class ResizeRequiredCondition : IEnhancementCondition
	{
		private ResizeSettings _resizeSettings;
		private ILogger _logger;

		public string Name => "Resize Required";

		public ResizeRequiredCondition(ResizeSettings resize_settings, ILogger logger)
		{
			_resizeSettings = resize_settings;
			_logger = logger;
		}

		/// <summary>
		/// Works on image info alone, without touching an image, and applies the same size
		/// computation and comparison as Enhance.
		/// </summary>
		public bool EnhancementRequired(ImageInfo image_info)
		{
			return ImageSizeWillChange(image_info, new ResizeImageQuery(image_info, _resizeSettings, _logger).Query());
		}
	}

	/// <summary>
	/// Joins a resolution part and a size part, each present only when that aspect changed. For
	/// example, Percent mode at 50 by 50 on a 2000x3000 image gives "Changing the page size by
	/// 50.00% (from 2000x, 3000y to 1000x, 1500y)".
	/// </summary>
	private static string ResizeMessage(ImageInfo image_info, ImageSizeInPixels new_image_size, 
		ResizeSettings resize_settings)
	{
		string? resolutionMessage = null;

		Dpi previousDpi = image_info.Dpi;
		if (!previousDpi.ValueEquals(new_image_size.Dpi))
		{
			resolutionMessage = $"resolution from {Dpi.Format(previousDpi)} to {Dpi.Format(new_image_size.Dpi)}";
		}

		string? sizeMessage = null;
		if ((image_info.ImageWidth != new_image_size.Size.Width)
			|| (image_info.ImageHeight != new_image_size.Size.Height))
		{
			var imageSizeMessage = $"from {image_info.ImageWidth}x, {image_info.ImageHeight}y to " +
								   $"{new_image_size.Size.Width}x, {new_image_size.Size.Height}y";
			
			switch (resize_settings.ResizeMode)
			{
				case ResizeUnits.Percent:
				{
					sizeMessage = resize_settings.ResizeWidth == resize_settings.ResizeHeight
						?$"size by {resize_settings.ResizeWidth:0.00}% ({imageSizeMessage})"
						:$"size by {resize_settings.ResizeWidth:0.00}% x {resize_settings.ResizeHeight:0.00}% ({imageSizeMessage})";
					break;
				}
				case ResizeUnits.Pixels:
				{
					sizeMessage = $"size {imageSizeMessage}";
					break;
				}
				case ResizeUnits.Inches:
				{
					sizeMessage = $"size to {resize_settings.ResizeWidth:0.00}in wide by " +
								  $"{resize_settings.ResizeHeight:0.00}in high ({imageSizeMessage})";
					break;
				}
				case ResizeUnits.Millimetres:
				{
					sizeMessage = $"size to {resize_settings.ResizeWidth:0.00}mm wide by " +
								  $"{resize_settings.ResizeHeight:0.00}mm high ({imageSizeMessage})";
					break;
				}
				case ResizeUnits.PaperSize:
				{
					// Without a paper size no size part is added. The None case likewise adds one
					// only when DPI rescaling caused the change.
					if (resize_settings.PaperSize != PaperSizes.None)
					{
						var paperDetails = StandardPaperSizes.GetSupportedPaperDetails(resize_settings.PaperSize);
						sizeMessage = $"size to {paperDetails.PaperName} " + imageSizeMessage;
					}
					break;
				}
				case ResizeUnits.None:
				{
					if (resize_settings.RescaleDpi)
					{
						sizeMessage = $"size to match the resolution change ({imageSizeMessage})";
					}
					break;
				}
			}
		}

		// Null or blank parts are dropped, and Cast turns the nullable strings into non-null ones
		// for Join.
		var messages = new[] { resolutionMessage, sizeMessage }.Where(s => !string.IsNullOrWhiteSpace(s)).Cast<string>();
		return $"Changing the page {string.Join(", ", messages)}";
	}
}
