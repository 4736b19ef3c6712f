/*
 * Delegate type taking a COS pattern dictionary, a graphics state and an isStroke flag.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Rendering;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void DirectorySet(PdfCosDictionary cosPattern, PdfRenderingGraphicsState gs, bool isStroke);
}
