using System.Drawing;

using PriraTor.Images;

namespace PriraTor.Recognition.Text
{
  /// <summary>
  /// Resolution limits are in pixels per inch; size limits are in pixels.
  /// </summary>
  public interface IOcrRecognitionLimits
  {
    /// <summary>
    /// In pixels per inch
    /// </summary>
    int MinOcrResolution { get; }

    /// <summary>
    /// In pixels per inch
    /// </summary>
    int MinDetectSkewResolution { get; }

    /// <summary>
    /// In pixels
    /// </summary>
    Size MaxBitonalImageSize { get; }

    /// <summary>
    /// In pixels
    /// </summary>
    Size MaxColourImageSize { get; }

    /// <summary>
    /// Used to calulate the minimum size of an image for OCR. Important to ensure the detail in small characters is there
    /// to do OCR correctly.
    /// </summary>
    /// <param name="image_info"></param>
    /// <returns></returns>
    Size MinimumSizeFor(ImageInfo image_info);
  }
}
