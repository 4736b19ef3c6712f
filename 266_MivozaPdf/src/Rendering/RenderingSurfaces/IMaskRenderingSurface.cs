using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    /// This class is reserved for internal Mivoza.Pdf use.
    /// </summary>
    public interface IMaskRenderingSurface
    {
        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.MaskBitmap"/>.
        /// </summary>
        object MaskBitmap { get; }

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.MaskBounds"/>.
        /// </summary>
        BoundingBox MaskBounds { get; }

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.Extract(BoundingBox)"/>.
        /// </summary>
        IMaskRenderingSurface Extract(BoundingBox extractBounds);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.Expand(BoundingBox)"/>.
        /// </summary>
        IMaskRenderingSurface Expand(BoundingBox expandBounds);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.Merge(IMaskRenderingSurface, BoundingBox)"/>.
        /// </summary>
        IMaskRenderingSurface Merge(IMaskRenderingSurface topMask, BoundingBox mergeBounds);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.Merge(IMaskRenderingSurface, IMaskRenderingSurface, BoundingBox)"/>.
        /// </summary>
        IMaskRenderingSurface Merge(IMaskRenderingSurface topMask, IMaskRenderingSurface mergedMask, BoundingBox mergeBounds);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.Union(IMaskRenderingSurface, IMaskRenderingSurface)"/>.
        /// </summary>
        IMaskRenderingSurface Union(IMaskRenderingSurface mask1, IMaskRenderingSurface mask2);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.GetIndexForPixel(int, int, int, int, int)"/>.
        /// </summary>
        int GetIndexForPixel(int x, int y, int xOrigin, int yOrigin, int width);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.GetMaskLine(int, int)"/>.
        /// </summary>
        byte[] GetMaskLine(int y, int yOrigin);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.Adjust(byte)"/>.
        /// </summary>
        void Adjust(byte alpha);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.ApplyTransferFunction(PdfFunction)"/>.
        /// </summary>
        void ApplyTransferFunction(PdfFunction transferFunction);

        /// <summary>
        /// This member overrides IMaskRenderingSurface.<see cref="IMaskRenderingSurface.GetMaskRenderer()"/>.
        /// </summary>
        object GetMaskRenderer();
    }
}
