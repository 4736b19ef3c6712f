/*
 * An image size in pixels, with a Dpi that must be set when the object is created.
 */
using System.Drawing;
using PriraTor.Drawing;

namespace PriraTor.Images;

public class ImageSizeInPixels
{
    public Size Size { get; set; }

    public required Dpi Dpi { get; init; }
}
