/*
 * Computes a device-space bounding box for a linked list of path items. Each coordinate pair is
 * mapped through a matrix and folded into a [minX, minY, maxX, maxY] array, which is optionally
 * widened to include the mapped origin for clipping and padded for stroking.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class OutlineFactory
	{
		public OutlineFactory()
		{

		}

    /// <summary>
    /// Convenience form that takes the matrix, line width and miter limit from the graphics state
    /// and never includes the origin.
    /// </summary>
    internal static double[] AllocatePath(GraphicPathItem path, PdfGraphicsState gstate, bool stroke)
    {
			return AllocatePath(path, gstate.CTM, gstate.LineWidth, gstate.MiterLimit, stroke, false);
    }

    internal static double[] AllocatePath(GraphicPathItem path, PdfMatrix ctm, double lineWidth, double miterLimit, bool stroke, bool clip)
    {
      double[] bbox = new double[4];

      PdfPoint p = new PdfPoint();

      // The first item's first coordinate pair seeds the box, so that item must carry at least two
      // coordinates. With a null path the box stays at zeros and so always contains (0, 0).
      if (path != null)
      {
        p.X = path.Points[0];
        p.Y = path.Points[1];
        p = ctm.TransformPoint(p);
        bbox[0] = bbox[2] = p.X;
        bbox[1] = bbox[3] = p.Y;
      }

      if (clip)
      {
        // for clip path we must consider origin of coordinate system
        p.X = 0;
        p.Y = 0;
        p = ctm.TransformPoint(p);
        bbox = SortCommand(bbox, p);
      }

      while (path != null)
      {
        // Curves add their control points as well as their end point (CCurve three pairs, VCurve
        // and YCurve two), so the box encloses the curve but can be larger than it. Close and any
        // other command add nothing.
        switch (path.ItemCommand)
        {
          case GraphicPathItemCommand.MoveTo:         
          case GraphicPathItemCommand.LineTo:
            p.X = path.Points[0];
            p.Y = path.Points[1];
            p = ctm.TransformPoint(p);
            bbox = SortCommand(bbox, p);
            break;
          case GraphicPathItemCommand.CCurve:
            p.X = path.Points[0];
            p.Y = path.Points[1];
            p = ctm.TransformPoint(p);
            bbox = SortCommand(bbox, p);
            p.X = path.Points[2];
            p.Y = path.Points[3];
            p = ctm.TransformPoint(p);
            bbox = SortCommand(bbox, p);
            p.X = path.Points[4];
            p.Y = path.Points[5];
            p = ctm.TransformPoint(p);
            bbox = SortCommand(bbox, p);
            break;
          case GraphicPathItemCommand.VCurve:     
          case GraphicPathItemCommand.YCurve:
            p.X = path.Points[0];
            p.Y = path.Points[1];
            p = ctm.TransformPoint(p);
            bbox = SortCommand(bbox, p);
            p.X = path.Points[2];
            p.Y = path.Points[3];
            p = ctm.TransformPoint(p);
            bbox = SortCommand(bbox, p);
            break;
        }

        path = path.Next;
      }

      if (stroke)
      {
				// calculate stroke border
        double strokeBorder = System.Math.Max(System.Math.Sin(miterLimit * 0.5), lineWidth) * 0.5;

        bbox[0] -= strokeBorder;
        bbox[1] -= strokeBorder;

        bbox[2] += strokeBorder;
        bbox[3] += strokeBorder;
      }

      return bbox;
    }

    /// <summary>
    /// Grows bbox in place to include p and returns the same array; for example, [0, 0, 10, 10]
    /// with p at (12, -3) becomes [0, -3, 12, 10].
    /// </summary>
    private static double[] SortCommand(double[] bbox, PdfPoint p)
    {
      if (p.X < bbox[0])
      {
        bbox[0] = p.X;
      }

      if (p.Y < bbox[1])
      {
        bbox[1] = p.Y;
      }

			if (p.X > bbox[2])
			{
				bbox[2] = p.X;
			}

			if (p.Y > bbox[3])
			{
				bbox[3] = p.Y;
			}

      return bbox;
    }
  }
}
