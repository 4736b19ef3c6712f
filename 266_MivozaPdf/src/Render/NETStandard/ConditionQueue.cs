/*
 * Supplies MenuService's bilinear palette filter with one index byte per pixel, read from the
 * first strip at row y times the image width plus x.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class ConditionQueue : MenuService
	{
		internal ConditionQueue(PdfVisualImage image, AddinOptions scanner, byte alpha)
			: base(image, scanner, image.Palette, alpha)
		{
            messageAvailable = 1;
		}

		internal override int SearchIcon(int x, int y)
		{
			return ((PdfImageStream)this.image.ImageStream).Strips[0][y * this.image.Width + x];   
		}
	}
}
