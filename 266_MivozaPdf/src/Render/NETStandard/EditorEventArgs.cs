/*
 * Accumulates one bounding box over drawn content through callbacks. Each path or image callback
 * builds a matrix from the graphics state's CTM multiplied with the transform given at
 * construction, maps the item through it, and unions the result into the stored box. Stroke and
 * fill paths get their four coordinates from StoreList.GenerateContext and differ only in its
 * fifth argument, while every image kind uses the unit square. The clip, shading, form, pattern
 * and remaining state callbacks are empty, so they never change the box.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
namespace Mivoza.Pdf.Render.NetStandard
{
		using Mivoza.Pdf.Core.Cos;
		using Mivoza.Pdf.Graphics;
		using Mivoza.Pdf.Rendering;
		using Mivoza.Pdf.Rendering.Core;

	  internal class EditorEventArgs
	  {
	    /// <summary>
	    /// Running union of everything reported so far; it starts as a default BoundingBox and can
	    /// be replaced through Bounds.
	    /// </summary>
	    private BoundingBox boundingBox;
	    /// <summary>
	    /// Extra matrix combined with every call's CTM; only the constructor assigns it.
	    /// </summary>
	    private PdfMatrix transform;

	    internal EditorEventArgs(PdfMatrix matrix)
	    {
	      this.transform = matrix;
	      this.boundingBox = new BoundingBox();
	    }

	    internal BoundingBox Bounds
	    {
	      get
	      {
	        return boundingBox;
	      }
	      set
	      {
	        boundingBox = value;
	      }
	    }

	    internal void OnStrokePath(GraphicPath path, PdfGraphicsState state, bool flag)
	    {
	      // Multiply is called on a new PdfMatrix constructed from the CTM, not on state.CTM
	      // itself.
	      PdfMatrix ctm = new PdfMatrix(state.CTM);
	      ctm.Multiply(this.transform, true);

	      // Passes true as the fifth argument where OnPaint passes false; the returned array
	      // supplies the four box coordinates in order.
	      double[] bounds = StoreList.GenerateContext(path.Start, ctm, state.LineWidth, state.MiterLimit, true, false);
	      BoundingBox b = new BoundingBox(bounds[0], bounds[1], bounds[2], bounds[3]);

	      this.boundingBox = BoundingBox.Union(this.boundingBox, b);
	    }

	    internal void OnPaint(GraphicPath path, PdfGraphicsState state, PdfFillMode fillMode, bool flag)
	    {
	      PdfMatrix ctm = new PdfMatrix(state.CTM);
	      ctm.Multiply(this.transform, true);

	      double[] bounds = StoreList.GenerateContext(path.Start, ctm, state.LineWidth, state.MiterLimit, false, false);
	      BoundingBox b = new BoundingBox(bounds[0], bounds[1], bounds[2], bounds[3]);

	      this.boundingBox = BoundingBox.Union(this.boundingBox, b);
	    }

	    internal void OnFillStrokePath(GraphicPath path, PdfGraphicsState state, PdfFillMode fillMode, bool flag)
	    {
	      // Union does not depend on order, so running the fill and then the stroke leaves both
	      // extents in the box.
	      OnPaint(path, state, fillMode, flag);
	      OnStrokePath(path, state, flag);
	    }

	    internal void OnClipPath(GraphicPath path, PdfGraphicsState state, PdfFillMode fillMode, bool flag)
	    {
	    }

	    internal void OnRestoreClipping()
	    {
	    }

	    internal void OnShading(GraphicShading shading, PdfGraphicsState state)
	    {
	    }

	    internal void OnImage(GraphicImage image, PdfGraphicsState state)
	    {
	      PdfMatrix m = new PdfMatrix(state.CTM);
	      m.Multiply(this.transform, true);

	      // In the PDF imaging model an image fills the unit square of its CTM, so mapping
	      // (0,0)-(1,1) gives the image's extent.
	      var transformedRectangle = m.TransformRectangle(0, 0, 1, 1);
	      BoundingBox b = new BoundingBox(transformedRectangle[0], transformedRectangle[1], transformedRectangle[2], transformedRectangle[3]);

	      this.boundingBox = BoundingBox.Union(this.boundingBox, b);
	    }

	    internal void OnImageMask(GraphicImage image, PdfGraphicsState state)
	    {
	      PdfMatrix m = new PdfMatrix(state.CTM);
	      m.Multiply(this.transform, true);

	      var transformedRectangle = m.TransformRectangle(0, 0, 1, 1);
	       BoundingBox b = new BoundingBox(transformedRectangle[0], transformedRectangle[1], transformedRectangle[2], transformedRectangle[3]);

	      this.boundingBox = BoundingBox.Union(this.boundingBox, b);
	    }

	    internal void OnInlineImage(GraphicImage image, PdfGraphicsState state)
	    {
	      PdfMatrix m = new PdfMatrix(state.CTM);
	      m.Multiply(this.transform, true);

	      var transformedRectangle = m.TransformRectangle(0, 0, 1, 1);

	      BoundingBox b = new BoundingBox(transformedRectangle[0], transformedRectangle[1], transformedRectangle[2], transformedRectangle[3]);

	      this.boundingBox = BoundingBox.Union(this.boundingBox, b);
	    }

	    internal void OnFormXObject(PdfCosStream stream, PdfGraphicsState state, bool flag)
	    {
	    }

	    internal void OnPattern(PdfCosDictionary dictionary, PdfRenderingGraphicsState state, bool flag)
	    {
	    }

	    internal void CloneDevice(PdfRenderingGraphicsState state)
	    {
	    }

	    internal void QuoteOutline(PdfRenderingGraphicsState state)
	    {
	    }

	    internal void DisableEmulator(PdfRenderingGraphicsState state)
	    {
	    }
	  }
}
