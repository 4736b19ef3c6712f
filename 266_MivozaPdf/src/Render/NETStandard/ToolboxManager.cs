/*
 * Delegate type taking a form XObject stream, a graphics state and an isType3Glyph flag.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Rendering;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void ToolboxManager(PdfCosStream formXObject, PdfRenderingGraphicsState gs, bool isType3Glyph);
}
