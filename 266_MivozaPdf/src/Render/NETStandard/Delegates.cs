/*
 * Declares delegate types for rendering callbacks, most of them taking a
 * PdfRenderingGraphicsState. The GraphicShading alias binds the name to the Rendering.Core type,
 * and a using alias takes precedence over the namespace imports below it.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// AssistantAttribute, DomainLayout and NetworkStream have identical signatures. C# delegate
    /// types are still not interchangeable, so a method must be bound to the exact type a caller
    /// expects.
    /// </summary>
    delegate void AssistantAttribute(GraphicPath path, PdfRenderingGraphicsState gs, PdfFillMode fillMode, bool isTextPath);
    /// <summary>
    /// AssistantLayout, ConnectionSerializer, OutlineInvoker, RegistryService and ViewDictionary
    /// each take only the graphics state.
    /// </summary>
    delegate void AssistantLayout(PdfRenderingGraphicsState gs);
    delegate void ConditionSerializer(PdfCosDictionary cosPattern, PdfRenderingGraphicsState gs, bool isStroke);
    delegate void ConnectionSerializer(PdfRenderingGraphicsState gs);
    delegate void DatabaseDesigner(GraphicPath path, PdfRenderingGraphicsState gs, bool isTextPath);
    delegate void DatabaseStack(PdfCosStream formXObject, PdfRenderingGraphicsState gs, bool isType3Glyph);
    delegate void DomainLayout(GraphicPath path, PdfRenderingGraphicsState gs, PdfFillMode fillMode, bool isTextPath);
    /// <summary>
    /// IconOptions takes no arguments, so it receives no graphics state.
    /// </summary>
    delegate void IconOptions();
    delegate void NetworkFactory(GraphicShading sh, PdfRenderingGraphicsState gs);
    delegate void NetworkStream(GraphicPath path, PdfRenderingGraphicsState gs, PdfFillMode fillMode, bool isTextPath);
    delegate void OutlineInvoker(PdfRenderingGraphicsState gs);
    delegate void PathEditor(GraphicImage img, PdfRenderingGraphicsState gs);
    delegate void RegistryService(PdfRenderingGraphicsState gs);
    delegate void ViewDictionary(PdfRenderingGraphicsState gs);
}
