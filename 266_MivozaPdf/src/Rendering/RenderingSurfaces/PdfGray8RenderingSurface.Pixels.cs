// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// GetPixel/SetPixel in the R, G, B, A byte order the build's default renderer draws with (the
// shipped renderer wrote through its DomainSite blender instead): a colour is stored as the plain
// average of r, g and b, as Clear and DomainSite reduce it; read back it is that grey, opaque.
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfGray8RenderingSurface
    {
        internal int childWindow { get; set; }
        internal dynamic w { get; set; }
        internal dynamic h { get; set; }

        public override int GetPixel(int x, int y, byte[] color, int colorOffset)
        {
            byte gray = bitmap[y * surfaceWidth + x];
            color[colorOffset] = color[colorOffset + 1] = color[colorOffset + 2] = gray;
            color[colorOffset + 3] = 255;
            return channelCount;
        }

        public override void SetPixel(int x, int y, byte[] color, int colorOffset)
        {
            bitmap[y * surfaceWidth + x] = (byte)((color[colorOffset] + color[colorOffset + 1] + color[colorOffset + 2]) / 3);
        }
    }
}
