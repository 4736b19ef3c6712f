/*
 * Delegate type for a path, graphics state, fill mode and text-path flag; PluginSet shares this
 * signature, yet is a distinct type.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void NodeCollection(GraphicPath path, PdfRenderingGraphicsState gs, PdfFillMode fillMode, bool isTextPath);
}
