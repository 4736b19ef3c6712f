/*
 * Picks the bit depth to save an image with. An 8-bit image stays 8-bit only when every palette
 * entry is grey (R, G and B equal) and otherwise becomes 24; other depths pass through unchanged.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public class BitDepthForSaving
{
	private readonly ImageX _image;

	public BitDepthForSaving(ImageX image)
	{
		_image = image;
	}

	public int Query()
	{
		if (_image.BitsPerPixel == 8)
		{
			return DetermineBitsPerPixelFromPalette();
		}

		return _image.BitsPerPixel;
	}

	private int DetermineBitsPerPixelFromPalette()
	{
		if (_image.Palette.Entries.All(e => (e.R == e.G) && (e.G == e.B)))
			return 8;
		return 24;
	}
}
