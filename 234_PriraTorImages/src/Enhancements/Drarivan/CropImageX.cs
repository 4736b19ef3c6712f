/*
 * Crops the processor's image to a stored rectangle clipped to the image bounds, returning true
 * only when the clipped area is non-empty and the crop ran.
 */
using Drarivan.ImagXpressSdk;
using System.Drawing;

namespace PriraTor.Images.Enhancements.Drarivan;

public class CropImageX
{
    private readonly Processor _processor;

    private readonly Rectangle _cropRectangle;

    public CropImageX(Processor processor, Rectangle crop_rectangle)
    {
        _processor = processor;
        _cropRectangle = crop_rectangle;
    }

    public bool Execute()
    {
        if (_cropRectangle.IsEmpty)
            return false;
           
        global::Drarivan.ImagXpressSdk.ImageX image = _processor.Image;

        var image_rectangle = new Rectangle(0, 0, image.Width, image.Height);

        var crop_rectangle = _cropRectangle;
        // Only a copy is clipped, so (90,40,20,20) on a 100x50 image becomes (90,40,10,10).
        crop_rectangle.Intersect(image_rectangle);

        if (crop_rectangle.Width > 0 && crop_rectangle.Height > 0)
        {
            _processor.Crop(crop_rectangle);
            return true;
        }

        return false;
    }
}
