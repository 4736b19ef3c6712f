/*
 * Returns the text extracted from a rectangular area of an image.
 */
using System.Drawing;
using Drarivan.ImagXpressSdk;

namespace PriraTor.Core.Imaging.Annotations;

public interface IPageTextExtraction
{
    string ExtractText(ImageX image, Rectangle area);
}
