using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Core
{
    /// <summary>
    /// This class is reserved for internal Mivoza.Pdf use.
    /// </summary>
    public interface IGraphicRenderer
    {
        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.Capabilities"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Dictionary<string, string> Capabilities { get; }

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.GetRenderingMatrix(double, double, double, double, int)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        PdfMatrix GetRenderingMatrix(double llx, double lly, double urx, double ury, int rotation);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.CreatePreferredSurface(int, int, int, int)"/>.
        /// </summary>
        PdfRenderingSurface CreatePreferredSurface(int x, int y, int width, int height);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.CreatePreferredSurface(int[], int, int, int, int)"/>.
        /// </summary>
        PdfRenderingSurface CreatePreferredSurface(int[] surface, int x, int y, int width, int height);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.Init(PdfRenderingSurface, PdfMatrix, BoundingBox, PdfStandardRectangle, int, double, double, bool)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Init(PdfRenderingSurface renderingSurface, PdfMatrix renderingMatrix, BoundingBox pageImageBounds, PdfStandardRectangle pageBox, int rotation, double sx, double sy, bool snapRectanglesToGrid);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.Release()"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Release();

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.ComputePathBounds(GraphicPath, PdfGraphicsState, PdfMatrix, bool)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        double[] ComputePathBounds(GraphicPath path, PdfGraphicsState gs, PdfMatrix renderingMatrix, bool isStroke);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.StrokePath(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void StrokePath(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.ClipStrokePath(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ClipStrokePath(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.FillPath(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void FillPath(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.ClipPath(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ClipPath(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.ApplyClipPath()"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ApplyClipPath();

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.SaveGraphicsState(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SaveGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.RestoreGraphicsState(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void RestoreGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.SetBlendMode(PdfRenderNode)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetBlendMode(PdfRenderNode node);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.FillShading(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void FillShading(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.ScaleImage(PdfRenderNode, PdfMatrix, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        GraphicImage ScaleImage(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.PrepareImage(GraphicImage)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void PrepareImage(GraphicImage img);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.RenderImage(PdfRenderNode, GraphicImage, PdfMatrix, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void RenderImage(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.ScaleClipImageMask(PdfRenderNode, PdfMatrix, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        GraphicImage ScaleClipImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.RenderClipImageMask(PdfRenderNode, GraphicImage, PdfMatrix, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void RenderClipImageMask(PdfRenderNode node, GraphicImage imgMask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.RenderImageWithMask(PdfRenderNode, GraphicImage, GraphicImage, PdfMatrix, PdfMatrix, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void RenderImageWithMask(PdfRenderNode node, GraphicImage image, GraphicImage mask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix, PdfMatrix maskMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.ScaleImageMask(PdfRenderNode, PdfMatrix, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        GraphicImage ScaleImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.RenderImageMask(PdfRenderNode, GraphicImage, PdfMatrix, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void RenderImageMask(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.BeginPatternTile(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void BeginPatternTile(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.EndPatternTile(PdfRenderNode, Dictionary{object,object})"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void EndPatternTile(PdfRenderNode node, Dictionary<object, object> renderingCache);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.RenderPattern(PdfRenderNode, PdfMatrix, Dictionary{object,object})"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void RenderPattern(PdfRenderNode node, PdfMatrix renderingMatrix, Dictionary<object, object> renderingCache);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.BeginSoftMask(PdfRenderNode, double, double)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void BeginSoftMask(PdfRenderNode node, double sx, double sy);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.EndSoftMask(PdfRenderNode)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void EndSoftMask(PdfRenderNode node);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.SetSoftMask(PdfRenderNode)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetSoftMask(PdfRenderNode node);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.BeginGroup(PdfRenderNode, double, double)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void BeginGroup(PdfRenderNode node, double sx, double sy);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.BeginGroup(double[], GraphicSoftMask, PdfBlendMode)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.BeginGroup(double[], GraphicSoftMask, PdfBlendMode, double, double)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode, double sx, double sy);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.EndGroup(GraphicSoftMask, PdfBlendMode)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void EndGroup(GraphicSoftMask softMask, PdfBlendMode blendMode);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.BeginTransparencyGroup(PdfRenderNode, double, double)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void BeginTransparencyGroup(PdfRenderNode node, double sx, double sy);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.EndTransparencyGroup(PdfRenderNode)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void EndTransparencyGroup(PdfRenderNode node);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.RenderType3Text(PdfRenderNode, PdfMatrix)"/>.
        /// </summary>
        void RenderType3Text(PdfRenderNode node, PdfMatrix renderingMatrix);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.BeginType3Glyph(PdfRenderNode, double, double)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        int BeginType3Glyph(PdfRenderNode node, double sx, double sy);

        /// <summary>
        /// This member overrides IGraphicRenderer.<see cref="IGraphicRenderer.EndType3Glyph(PdfRenderNode)"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void EndType3Glyph(PdfRenderNode node);
    }
}
