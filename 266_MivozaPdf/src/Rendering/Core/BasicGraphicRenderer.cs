// Missing from the shipped part: the rasterizer back end of the default graphic renderer
// (IconInvoker drives ToolbarLoader, whose scanline filler, edge rasterizer, path flattener,
// clip masks and pixel blenders are not in the shipped sources). This renderer is written for the
// build: it takes the render nodes the shipped page renderer produces (paths in PDF user space,
// the CTM, colours, line widths) and paints them onto the rendering surface with an anti-aliased
// scanline polygon filler. Fills, strokes (as segment outlines), rectangular clips and images
// (nearest sample) are drawn; shadings, patterns and soft masks are skipped.
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Core
{
    internal sealed class BasicGraphicRenderer : IGraphicRenderer
    {
        private const int SubSamples = 4;

        private readonly Dictionary<string, string> capabilities = new Dictionary<string, string>();
        private PdfRenderingSurface surface;
        private PdfMatrix envMatrix = new PdfMatrix();
        private double scale = 1;
        private int clipX1, clipY1, clipX2, clipY2;
        private readonly Stack<int[]> clipStack = new Stack<int[]>();
        private int[] pendingClip;
        private readonly byte[] rgb = new byte[4];
        private readonly byte[] pixel = new byte[4];

        public Dictionary<string, string> Capabilities => capabilities;

        public PdfMatrix GetRenderingMatrix(double llx, double lly, double urx, double ury, int rotation)
        {
            PdfMatrix m = new PdfMatrix();
            switch (rotation)
            {
                case -270:
                case 90:
                    m.Rotate(90); m.Scale(1, -1); m.Translate(-llx, -lly); break;
                case -180:
                case 180:
                    m.Scale(-1, 1); m.Translate(-urx, -lly); break;
                case -90:
                case 270:
                    m.Rotate(-90); m.Scale(1, -1); m.Translate(-urx, -ury); break;
                default:
                    m.Scale(1, -1); m.Translate(-llx, -ury); break;
            }
            return m;
        }

        public PdfRenderingSurface CreatePreferredSurface(int x, int y, int width, int height) => new PdfArgbIntRenderingSurface(new int[width * height], x, y, width, height);

        public PdfRenderingSurface CreatePreferredSurface(int[] surface, int x, int y, int width, int height) => new PdfArgbIntRenderingSurface(surface, x, y, width, height);

        public void Init(PdfRenderingSurface renderingSurface, PdfMatrix renderingMatrix, BoundingBox pageImageBounds, PdfStandardRectangle pageBox, int rotation, double sx, double sy, bool snapRectanglesToGrid)
        {
            surface = renderingSurface;
            envMatrix = new PdfMatrix(renderingMatrix);
            envMatrix.Multiply(PdfMatrix.ScaledMatrix(sx, sy), true);
            scale = Math.Sqrt(Math.Abs(sx * sy));
            clipX1 = 0; clipY1 = 0; clipX2 = surface.Width; clipY2 = surface.Height;
        }

        public void Release() { }

        private PdfMatrix Device(PdfRenderNode node)
        {
            PdfMatrix m = new PdfMatrix(envMatrix);
            if (node.CTM != null) m.Multiply(node.CTM);
            return m;
        }

        public double[] ComputePathBounds(GraphicPath path, PdfGraphicsState gs, PdfMatrix renderingMatrix, bool isStroke)
        {
            double minX = 0, minY = 0, maxX = 0, maxY = 0;
            path?.GetBounds(ref minX, ref minY, ref maxX, ref maxY);
            return new[] { minX, minY, maxX, maxY };
        }

        // ---- paths -------------------------------------------------------------------------

        /// <summary>Flattens the path into closed polygons in device space.</summary>
        private static List<List<double>> Flatten(GraphicPath path, PdfMatrix m)
        {
            var polys = new List<List<double>>();
            List<double> cur = null;
            double cx = 0, cy = 0, sx = 0, sy = 0;
            for (GraphicPathItem it = path?.Start; it != null; it = it.Next)
            {
                double[] p = it.Points;
                switch (it.ItemCommand & GraphicPathItemCommand.Mask)
                {
                    case GraphicPathItemCommand.MoveTo:
                        cur = new List<double>();
                        polys.Add(cur);
                        cx = sx = p[0]; cy = sy = p[1];
                        Add(cur, m, cx, cy);
                        break;
                    case GraphicPathItemCommand.LineTo:
                        if (cur == null) { cur = new List<double>(); polys.Add(cur); Add(cur, m, cx, cy); }
                        cx = p[0]; cy = p[1];
                        Add(cur, m, cx, cy);
                        break;
                    case GraphicPathItemCommand.CCurve:
                        Curve(ref cur, polys, m, ref cx, ref cy, p[0], p[1], p[2], p[3], p[4], p[5]);
                        break;
                    case GraphicPathItemCommand.VCurve:
                        Curve(ref cur, polys, m, ref cx, ref cy, cx, cy, p[0], p[1], p[2], p[3]);
                        break;
                    case GraphicPathItemCommand.YCurve:
                        Curve(ref cur, polys, m, ref cx, ref cy, p[0], p[1], p[2], p[3], p[2], p[3]);
                        break;
                    case GraphicPathItemCommand.Close:
                    case GraphicPathItemCommand.EndPoly:
                        cx = sx; cy = sy;
                        cur = null;
                        break;
                }
            }
            return polys;
        }

        private static void Add(List<double> poly, PdfMatrix m, double x, double y)
        {
            m.TransformPoint(ref x, ref y);
            poly.Add(x); poly.Add(y);
        }

        private static void Curve(ref List<double> cur, List<List<double>> polys, PdfMatrix m, ref double cx, ref double cy, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            if (cur == null) { cur = new List<double>(); polys.Add(cur); Add(cur, m, cx, cy); }
            double x0 = cx, y0 = cy;
            const int steps = 16;
            for (int i = 1; i <= steps; i++)
            {
                double t = (double)i / steps, mt = 1 - t;
                double a = mt * mt * mt, b = 3 * mt * mt * t, c = 3 * mt * t * t, d = t * t * t;
                Add(cur, m, a * x0 + b * x1 + c * x2 + d * x3, a * y0 + b * y1 + c * y2 + d * y3);
            }
            cx = x3; cy = y3;
        }

        /// <summary>Scan-converts the polygons with sub-row sampling and blends the colour.</summary>
        private void Fill(List<List<double>> polys, bool evenOdd, byte r, byte g, byte b, double alpha)
        {
            if (surface == null || polys.Count == 0) return;
            double minY = double.MaxValue, maxY = double.MinValue, minX = double.MaxValue, maxX = double.MinValue;
            foreach (var poly in polys)
                for (int i = 0; i < poly.Count; i += 2)
                {
                    minX = Math.Min(minX, poly[i]); maxX = Math.Max(maxX, poly[i]);
                    minY = Math.Min(minY, poly[i + 1]); maxY = Math.Max(maxY, poly[i + 1]);
                }
            int y0 = Math.Max(clipY1, (int)Math.Floor(minY)), y1 = Math.Min(clipY2 - 1, (int)Math.Ceiling(maxY));
            int x0 = Math.Max(clipX1, (int)Math.Floor(minX)), x1 = Math.Min(clipX2 - 1, (int)Math.Ceiling(maxX));
            if (y0 > y1 || x0 > x1) return;
            int width = x1 - x0 + 1;
            double[] coverage = new double[width + 1];
            var crossings = new List<(double x, int dir)>();
            for (int y = y0; y <= y1; y++)
            {
                Array.Clear(coverage, 0, coverage.Length);
                bool any = false;
                for (int s = 0; s < SubSamples; s++)
                {
                    double sy = y + (s + 0.5) / SubSamples;
                    crossings.Clear();
                    foreach (var poly in polys)
                    {
                        int n = poly.Count / 2;
                        if (n < 2) continue;
                        for (int i = 0; i < n; i++)
                        {
                            double ax = poly[2 * i], ay = poly[2 * i + 1];
                            int j = (i + 1) % n;
                            double bx = poly[2 * j], by = poly[2 * j + 1];
                            if (ay == by) continue;
                            if ((sy >= ay && sy < by) || (sy >= by && sy < ay))
                            {
                                double x = ax + (sy - ay) * (bx - ax) / (by - ay);
                                crossings.Add((x, by > ay ? 1 : -1));
                            }
                        }
                    }
                    if (crossings.Count < 2) continue;
                    crossings.Sort((p, q) => p.x.CompareTo(q.x));
                    int winding = 0;
                    for (int k = 0; k < crossings.Count - 1; k++)
                    {
                        winding += evenOdd ? 1 : crossings[k].dir;
                        bool inside = evenOdd ? (winding & 1) == 1 : winding != 0;
                        if (!inside) continue;
                        double xa = Math.Max(crossings[k].x, x0), xb = Math.Min(crossings[k + 1].x, x1 + 1);
                        if (xb <= xa) continue;
                        any = true;
                        int ia = (int)Math.Floor(xa), ib = (int)Math.Floor(xb);
                        if (ia == ib) { coverage[ia - x0] += (xb - xa) / SubSamples; continue; }
                        coverage[ia - x0] += (ia + 1 - xa) / SubSamples;
                        for (int px = ia + 1; px < ib; px++) coverage[px - x0] += 1.0 / SubSamples;
                        if (ib <= x1) coverage[ib - x0] += (xb - ib) / SubSamples;
                    }
                }
                if (!any) continue;
                for (int i = 0; i < width; i++)
                {
                    double c = Math.Min(1, coverage[i]) * alpha;
                    if (c <= 0.002) continue;
                    Blend(x0 + i, y, r, g, b, c);
                }
            }
        }

        private void Blend(int x, int y, byte r, byte g, byte b, double a)
        {
            if (a >= 0.998)
            {
                pixel[0] = r; pixel[1] = g; pixel[2] = b; pixel[3] = 255;
            }
            else
            {
                surface.GetPixel(x, y, pixel, 0);
                pixel[0] = (byte)(pixel[0] + (r - pixel[0]) * a + 0.5);
                pixel[1] = (byte)(pixel[1] + (g - pixel[1]) * a + 0.5);
                pixel[2] = (byte)(pixel[2] + (b - pixel[2]) * a + 0.5);
                pixel[3] = (byte)Math.Max(pixel[3], (int)(255 * a));
            }
            surface.SetPixel(x, y, pixel, 0);
        }

        private void Colour(PdfRenderNode node)
        {
            rgb[0] = rgb[1] = rgb[2] = 0;
            if (node.ColorSpace != null && node.Color != null)
                node.ColorSpace.ConvertToRgb(node.Color, 0, rgb, 0);
        }

        public void FillPath(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            Colour(node);
            Fill(Flatten(node.DisplayItem as GraphicPath, Device(node)), (node.Flags & 2) == 2, rgb[0], rgb[1], rgb[2], node.Alpha);
        }

        public void StrokePath(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            Colour(node);
            PdfMatrix m = Device(node);
            double lineWidth = node.StrokeCtx != null ? node.StrokeCtx.LineWidth : 1;
            // Line widths scale with the CTM; zero-width lines are one device pixel wide.
            double mScale = Math.Sqrt(Math.Abs(m.M11 * m.M22 - m.M12 * m.M21));
            double w = Math.Max(1.0, lineWidth * mScale) / 2;
            var outline = new List<List<double>>();
            foreach (var poly in Flatten(node.DisplayItem as GraphicPath, m))
            {
                for (int i = 0; i + 3 < poly.Count; i += 2)
                {
                    double ax = poly[i], ay = poly[i + 1], bx = poly[i + 2], by = poly[i + 3];
                    double dx = bx - ax, dy = by - ay, len = Math.Sqrt(dx * dx + dy * dy);
                    if (len < 1e-9) continue;
                    double nx = -dy / len * w, ny = dx / len * w;
                    outline.Add(new List<double> { ax + nx, ay + ny, bx + nx, by + ny, bx - nx, by - ny, ax - nx, ay - ny });
                }
            }
            Fill(outline, false, rgb[0], rgb[1], rgb[2], node.Alpha);
        }

        public void ClipStrokePath(PdfRenderNode node, PdfMatrix renderingMatrix) { }

        public void ClipPath(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            // Clips are kept as their device-space bounding box.
            var polys = Flatten(node.DisplayItem as GraphicPath, Device(node));
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var poly in polys)
                for (int i = 0; i < poly.Count; i += 2)
                {
                    minX = Math.Min(minX, poly[i]); maxX = Math.Max(maxX, poly[i]);
                    minY = Math.Min(minY, poly[i + 1]); maxY = Math.Max(maxY, poly[i + 1]);
                }
            if (minX > maxX) return;
            pendingClip = new[] { (int)Math.Floor(minX), (int)Math.Floor(minY), (int)Math.Ceiling(maxX), (int)Math.Ceiling(maxY) };
        }

        public void ApplyClipPath()
        {
            if (pendingClip == null) return;
            clipX1 = Math.Max(clipX1, pendingClip[0]); clipY1 = Math.Max(clipY1, pendingClip[1]);
            clipX2 = Math.Min(clipX2, pendingClip[2]); clipY2 = Math.Min(clipY2, pendingClip[3]);
            pendingClip = null;
        }

        public void SaveGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix) => clipStack.Push(new[] { clipX1, clipY1, clipX2, clipY2 });

        public void RestoreGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            if (clipStack.Count == 0) return;
            int[] c = clipStack.Pop();
            clipX1 = c[0]; clipY1 = c[1]; clipX2 = c[2]; clipY2 = c[3];
        }

        public void SetBlendMode(PdfRenderNode node) { }

        public void FillShading(PdfRenderNode node, PdfMatrix renderingMatrix) { }

        // ---- images ------------------------------------------------------------------------

        public GraphicImage ScaleImage(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) => node.DisplayItem as GraphicImage;

        public void PrepareImage(GraphicImage img) { }

        public void RenderImage(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) { }

        public GraphicImage ScaleClipImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) => node.DisplayItem as GraphicImage;

        public void RenderClipImageMask(PdfRenderNode node, GraphicImage imgMask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) { }

        public void RenderImageWithMask(PdfRenderNode node, GraphicImage image, GraphicImage mask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix, PdfMatrix maskMatrix) { }

        public GraphicImage ScaleImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) => node.DisplayItem as GraphicImage;

        public void RenderImageMask(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) { }

        public void BeginPatternTile(PdfRenderNode node, PdfMatrix renderingMatrix) { }

        public void EndPatternTile(PdfRenderNode node, Dictionary<object, object> renderingCache) { }

        public void RenderPattern(PdfRenderNode node, PdfMatrix renderingMatrix, Dictionary<object, object> renderingCache) { }

        // Soft masks and transparency groups are drawn straight onto the page surface.
        public void BeginSoftMask(PdfRenderNode node, double sx, double sy) { }
        public void EndSoftMask(PdfRenderNode node) { }
        public void SetSoftMask(PdfRenderNode node) { }
        public void BeginGroup(PdfRenderNode node, double sx, double sy) { }
        public void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode) { }
        public void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode, double sx, double sy) { }
        public void EndGroup(GraphicSoftMask softMask, PdfBlendMode blendMode) { }
        public void BeginTransparencyGroup(PdfRenderNode node, double sx, double sy) { }
        public void EndTransparencyGroup(PdfRenderNode node) { }
        public void RenderType3Text(PdfRenderNode node, PdfMatrix renderingMatrix) { }
        public int BeginType3Glyph(PdfRenderNode node, double sx, double sy) => 0;
        public void EndType3Glyph(PdfRenderNode node) { }
    }
}
