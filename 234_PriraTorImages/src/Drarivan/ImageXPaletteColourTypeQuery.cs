/*
 * Classifies an image's palette: None when it has no entries, Greyscale when every entry has equal
 * red, green and blue, otherwise Colour.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Drawing;

namespace PriraTor.Images.Drarivan;

public class ImageXPaletteColourTypeQuery
{
    private readonly ImageX _image;

    public ImageXPaletteColourTypeQuery(ImageX image)
    {
        _image = image;
    }

    /// <summary>
    /// An entry of 10,10,10 counts as grey, but 10,10,11 makes the whole palette Colour.
    /// </summary>
    public PaletteColourType Query() =>
        _image.Palette.Entries.Any()
            ? _image.Palette.Entries.All(e => e.R == e.G && e.G == e.B)
                ? PaletteColourType.Greyscale
                : PaletteColourType.Colour
            : PaletteColourType.None;
}
