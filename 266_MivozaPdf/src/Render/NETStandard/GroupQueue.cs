/*
 * Supplies ResourceManager's nearest-neighbour palette lookup with one index byte per pixel, taken
 * from the first strip at y times width plus x.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard 
{
	internal class GroupQueue : ResourceManager 
	{
        internal GroupQueue(PdfVisualImage image, AddinOptions scanner, byte alpha) : base(image, scanner, image.Palette, alpha) 
		{
            messageAvailable = 1;
		}

		internal override int SearchIcon(int x, int y)
		{
			return ((PdfImageStream)this.image.ImageStream).Strips[0][y * this.image.Width + x];   
		}
    }
}
