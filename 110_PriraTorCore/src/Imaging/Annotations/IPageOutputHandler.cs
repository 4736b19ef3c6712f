/*
 * Outputs one numbered image page at a given bit depth; save_annotations is false when omitted.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Core.Imaging.Annotations;

public interface IPageOutputHandler
{
    void OutputPage(int page_number, ImagXpress imagxpress, ImageX image, int bits_per_pixel, bool save_annotations = false);
}
