/*
 * Delegate type: an int destination array and index, a source rendering surface and index, plus
 * weights.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void ConditionCollection(int[] dst, int dstIndex, PdfRenderingSurface src, int srcIndex, MenuAttribute weights);
}
