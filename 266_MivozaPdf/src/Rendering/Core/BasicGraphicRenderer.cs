// Missing from the shipped part: the rasterizer back end of the default graphic renderer
// (IconInvoker drives ToolbarLoader, whose scanline filler, edge rasterizer, path flattener,
// clip masks and pixel blenders are not in the shipped sources). This renderer is written for the
// build: it takes the render nodes the shipped page renderer produces (paths in PDF user space,
// the CTM, colours, line widths) and paints them onto the rendering surface with an anti-aliased
// scanline polygon filler. Fills, strokes (as segment outlines), clips and images
// (Rendering/Imaging/ImageRenderer.cs: image XObjects, inline images, stencil masks with the fill
// colour, images with a /Mask or /SMask), shadings (sh and shading patterns, through the shading
// rasterizer), tiling patterns and ExtGState soft masks are drawn; blend modes are not.
// A clip is its device-space box plus, where the path does not cover that box whole, a coverage
// mask of the box (the clip path filled by the same scanline filler with its fill rule, times the
// clip in force before it), which scales every pixel drawn; q/Q save and restore both.
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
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
        // Coverage (0-255) of the clip box, row by row (clipX2 - clipX1 a row); null: the box is all inside.
        private byte[] clipMask;
        private readonly Stack<object[]> clipStack = new Stack<object[]>();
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
            clipMask = null;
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
                        // A closed subpath gets its closing segment, which a stroke draws too
                        // (EndPoly closes with the close flag 0x40, as DriveResolver reads it).
                        if (cur != null && ((it.ItemCommand & GraphicPathItemCommand.Mask) == GraphicPathItemCommand.Close || (it.ItemCommand & 0x40) != 0))
                            Add(cur, m, sx, sy);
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
            if (surface == null) return;
            Rasterize(polys, evenOdd, (x, y, c) => Blend(x, y, r, g, b, c * alpha));
        }

        /// <summary>Scan-converts the polygons inside the clip box and hands each pixel's coverage (0-1) on.</summary>
        private void Rasterize(List<List<double>> polys, bool evenOdd, Action<int, int, double> paint)
        {
            if (polys.Count == 0) return;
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
                    double c = Math.Min(1, coverage[i]);
                    if (c <= 0.002) continue;
                    paint(x0 + i, y, c);
                }
            }
        }

        private void Blend(int x, int y, byte r, byte g, byte b, double a)
        {
            if (clipMask != null)
            {
                if (x < clipX1 || y < clipY1 || x >= clipX2 || y >= clipY2) return;
                a *= clipMask[(y - clipY1) * (clipX2 - clipX1) + x - clipX1] / 255.0;
                if (a <= 0.002) return;
            }
            if (softMask != null)
            {
                a *= softMask[y * surface.Width + x] / 255.0;
                if (a <= 0.002) return;
            }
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
            UseSoftMask(node);
            Colour(node);
            // Bit 1 of Flags marks the nonzero winding rule (ServerService); without it the fill is even-odd.
            Fill(Flatten(node.DisplayItem as GraphicPath, Device(node)), (node.Flags & 2) == 0, rgb[0], rgb[1], rgb[2], node.Alpha);
        }

        public void StrokePath(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            UseSoftMask(node);
            Colour(node);
            Fill(StrokeOutline(node), false, rgb[0], rgb[1], rgb[2], node.Alpha);
        }

        /// <summary>The stroke of the node's path as one quadrilateral a flattened segment, in device space.</summary>
        private List<List<double>> StrokeOutline(PdfRenderNode node)
        {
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
            return outline;
        }

        // The area a stroke would paint becomes the clip (nonzero: the segment outlines overlap).
        public void ClipStrokePath(PdfRenderNode node, PdfMatrix renderingMatrix) => Clip(StrokeOutline(node), false);

        // Bit 1 of Flags marks the nonzero winding rule, as for fills. The clip holds from here on:
        // the page converter sends EndClip only after the content that the clip governs, and the
        // restore (Q) that ends it brings the clip saved by its q back.
        public void ClipPath(PdfRenderNode node, PdfMatrix renderingMatrix)
            => Clip(Flatten(node.DisplayItem as GraphicPath, Device(node)), (node.Flags & 2) == 0);

        /// <summary>Intersects the clip in force with the polygons filled by the given rule.</summary>
        private void Clip(List<List<double>> polys, bool evenOdd)
        {
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var poly in polys)
                for (int i = 0; i < poly.Count; i += 2)
                {
                    minX = Math.Min(minX, poly[i]); maxX = Math.Max(maxX, poly[i]);
                    minY = Math.Min(minY, poly[i + 1]); maxY = Math.Max(maxY, poly[i + 1]);
                }
            if (minX > maxX) return;
            int x1 = Math.Max(clipX1, (int)Math.Floor(minX)), y1 = Math.Max(clipY1, (int)Math.Floor(minY));
            int x2 = Math.Min(clipX2, (int)Math.Ceiling(maxX)), y2 = Math.Min(clipY2, (int)Math.Ceiling(maxY));
            if (x2 <= x1 || y2 <= y1)
            {
                clipX1 = clipX2 = x1; clipY1 = clipY2 = y1; clipMask = null;
                return;
            }
            int width = x2 - x1;
            var mask = new byte[width * (y2 - y1)];
            Rasterize(polys, evenOdd, (x, y, c) =>
            {
                if (x < x1 || y < y1 || x >= x2 || y >= y2) return;
                mask[(y - y1) * width + x - x1] = (byte)Math.Round(c * 255);
            });
            bool whole = true;
            for (int y = y1; y < y2; y++)
                for (int x = x1; x < x2; x++)
                {
                    int i = (y - y1) * width + x - x1;
                    if (clipMask != null)
                        mask[i] = (byte)((mask[i] * clipMask[(y - clipY1) * (clipX2 - clipX1) + x - clipX1] + 127) / 255);
                    whole &= mask[i] == 255;
                }
            clipX1 = x1; clipY1 = y1; clipX2 = x2; clipY2 = y2;
            clipMask = whole ? null : mask;
        }

        // EndClip: the clip took effect at its ClipPath node and ends with the restore that follows.
        public void ApplyClipPath() { }

        private object[] SaveClip() => new object[] { clipX1, clipY1, clipX2, clipY2, clipMask };

        private void RestoreClip(object[] c)
        {
            clipX1 = (int)c[0]; clipY1 = (int)c[1]; clipX2 = (int)c[2]; clipY2 = (int)c[3];
            clipMask = c[4] as byte[];
        }

        public void SaveGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix) => clipStack.Push(SaveClip());

        public void RestoreGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            if (clipStack.Count == 0) return;
            RestoreClip(clipStack.Pop());
        }

        public void SetBlendMode(PdfRenderNode node) { }

        // A shading (sh, or the shading of a pattern fill inside its clip) is drawn by the shading
        // rasterizer onto its own surface over the clip box (limited by the shading's BBox), then
        // blended onto the page with the node's alpha; the Background, when given, fills that box first.
        public void FillShading(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            UseSoftMask(node);
            var shading = node.DisplayItem as GraphicShading;
            if (surface == null || shading == null || shading.ColorSpace == null || shading.CosShading == null) return;
            PdfMatrix matrix = new PdfMatrix(envMatrix);
            matrix.Multiply(shading.CTM ?? node.CTM ?? new PdfMatrix());
            BoundingBox bounds = BoundingBox.Intersect(ClipBox(), shading.GetBounds(matrix));
            if (bounds.Width <= 0 || bounds.Height <= 0) return;
            var shadingSurface = new PdfArgbIntRenderingSurface(new int[bounds.Width * bounds.Height], 0, 0, bounds.Width, bounds.Height);
            if (shading.UseBackground)
            {
                shading.ColorSpace.ConvertToRgb(shading.Background, 0, rgb, 0);
                shadingSurface.Clear(rgb[0], rgb[1], rgb[2], 255);
            }
            PdfMatrix surfaceMatrix = PdfMatrix.TranslatedMatrix(-bounds.X1, -bounds.Y1);
            surfaceMatrix.Multiply(matrix);
            switch ((int)shading.CosShading.GetKeyValueAsNumber(PdfNames.ShadingType, 0))
            {
                case 1: OutlineEventArgs.RenderFunctionShading(shading, shadingSurface, surfaceMatrix, 255); break;
                case 2: OutlineEventArgs.RenderAxialShading(shading, shadingSurface, surfaceMatrix, 255); break;
                case 3: OutlineEventArgs.RenderRadialShading(shading, shadingSurface, surfaceMatrix, 255); break;
                case 4: OutlineEventArgs.RenderFreeFormShading(shading, shadingSurface, surfaceMatrix, 255); break;
                case 5: OutlineEventArgs.RenderLatticeShading(shading, shadingSurface, surfaceMatrix, 255); break;
            }
            var shaded = new byte[4];
            for (int y = 0; y < bounds.Height; y++)
                for (int x = 0; x < bounds.Width; x++)
                {
                    shadingSurface.GetPixel(x, y, shaded, 0);
                    double a = shaded[3] / 255.0 * node.Alpha;
                    if (a > 0.002) Blend(bounds.X1 + x, bounds.Y1 + y, shaded[0], shaded[1], shaded[2], a);
                }
        }

        // ---- images ------------------------------------------------------------------------

        public GraphicImage ScaleImage(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) => node.DisplayItem as GraphicImage;

        public void PrepareImage(GraphicImage img)
        {
            if (img == null || img.IsPrepared) return;
            img.GetRgbaSamples();
            img.IsPrepared = true;
        }

        private BoundingBox ClipBox() => new BoundingBox(clipX1, clipY1, clipX2, clipY2);

        // Images map the unit square through the node's CTM (the image matrix) to the device.
        public void RenderImage(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
        {
            UseSoftMask(node);
            ImageRenderer.Render(img, null, surface, ClipBox(), Device(node), null, 0, (int)Math.Round(node.Alpha * 255), softMask, clipMask);
        }

        public GraphicImage ScaleClipImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) => node.DisplayItem as GraphicImage;

        public void RenderClipImageMask(PdfRenderNode node, GraphicImage imgMask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) { }

        public void RenderImageWithMask(PdfRenderNode node, GraphicImage image, GraphicImage mask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix, PdfMatrix maskMatrix)
        {
            UseSoftMask(node);
            ImageRenderer.Render(image, mask, surface, ClipBox(), Device(node), null, 0, (int)Math.Round(node.Alpha * 255), softMask, clipMask);
        }

        public GraphicImage ScaleImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) => node.DisplayItem as GraphicImage;

        // A stencil mask paints the fill colour where its samples mark the shape.
        public void RenderImageMask(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
        {
            UseSoftMask(node);
            Colour(node);
            ImageRenderer.Render(img, null, surface, ClipBox(), Device(node), rgb, 0, (int)Math.Round(node.Alpha * 255), softMask, clipMask);
        }

        // ---- tiling patterns ---------------------------------------------------------------
        // The pattern cell (the nodes between BeginPatternTile and EndPatternTile, in pattern space)
        // is drawn once onto a tile surface at the device resolution; RenderPattern then fills the
        // clip box (the path the pattern paints) by mapping each device pixel back into pattern space,
        // wrapping it by XStep/YStep into the cell and taking the tile's pixel there.
        private readonly Stack<object[]> patternStack = new Stack<object[]>();
        private readonly Dictionary<GraphicPattern, double[]> tileScales = new Dictionary<GraphicPattern, double[]>();
        private const int MaxTileSize = 4096;

        private PdfMatrix PatternToDevice(GraphicPattern pattern)
        {
            PdfMatrix m = new PdfMatrix(envMatrix);
            if (pattern.Matrix != null) m.Multiply(pattern.Matrix);
            return m;
        }

        public void BeginPatternTile(PdfRenderNode node, PdfMatrix renderingMatrix)
        {
            var pattern = node.DisplayItem as GraphicPattern;
            patternStack.Push(new object[] { surface, envMatrix, SaveClip(), softMask });
            if (pattern?.Bbox == null || pattern.Bbox.Length < 4) return;
            double x0 = Math.Min(pattern.Bbox[0], pattern.Bbox[2]), x1 = Math.Max(pattern.Bbox[0], pattern.Bbox[2]);
            double y0 = Math.Min(pattern.Bbox[1], pattern.Bbox[3]), y1 = Math.Max(pattern.Bbox[1], pattern.Bbox[3]);
            PdfMatrix device = PatternToDevice(pattern);
            double sx = Math.Max(1e-3, Math.Sqrt(device.M11 * device.M11 + device.M12 * device.M12));
            double sy = Math.Max(1e-3, Math.Sqrt(device.M21 * device.M21 + device.M22 * device.M22));
            int width = (int)Math.Ceiling((x1 - x0) * sx), height = (int)Math.Ceiling((y1 - y0) * sy);
            if (width <= 0 || height <= 0 || width > MaxTileSize || height > MaxTileSize) return;
            tileScales[pattern] = new[] { x0, y0, x1, y1, sx, sy };
            surface = new PdfArgbIntRenderingSurface(new int[width * height], 0, 0, width, height);
            // Pattern space to tile pixels, y down, the cell's lower-left corner at the tile's bottom left.
            envMatrix = new PdfMatrix(sx, 0, 0, -sy, -x0 * sx, y1 * sy);
            clipX1 = 0; clipY1 = 0; clipX2 = width; clipY2 = height;
            clipMask = null;
            softMask = null;
        }

        public void EndPatternTile(PdfRenderNode node, Dictionary<object, object> renderingCache)
        {
            if (patternStack.Count == 0) return;
            var pattern = node.DisplayItem as GraphicPattern;
            object[] saved = patternStack.Pop();
            if (pattern != null && tileScales.ContainsKey(pattern))
            {
                pattern.Tile = surface;
                if (renderingCache != null) renderingCache[pattern] = surface;
            }
            surface = saved[0] as PdfRenderingSurface;
            envMatrix = (PdfMatrix)saved[1];
            RestoreClip((object[])saved[2]);
            softMask = saved[3] as byte[];
        }

        public void RenderPattern(PdfRenderNode node, PdfMatrix renderingMatrix, Dictionary<object, object> renderingCache)
        {
            var pattern = (node.DisplayItem as object[])?[1] as GraphicPattern;
            if (surface == null || pattern?.Tile == null || !tileScales.TryGetValue(pattern, out double[] t)) return;
            UseSoftMask(node);
            PdfMatrix inverse = PatternToDevice(pattern);
            if (Math.Abs(inverse.M11 * inverse.M22 - inverse.M12 * inverse.M21) < 1e-12) return;
            inverse.Invert();
            double x0 = t[0], y0 = t[1], x1 = t[2], y1 = t[3], sx = t[4], sy = t[5];
            double xStep = Math.Abs(pattern.XStep) > 1e-9 ? Math.Abs(pattern.XStep) : x1 - x0;
            double yStep = Math.Abs(pattern.YStep) > 1e-9 ? Math.Abs(pattern.YStep) : y1 - y0;
            PdfRenderingSurface tile = pattern.Tile;
            var tilePixel = new byte[4];
            for (int y = Math.Max(0, clipY1); y < Math.Min(surface.Height, clipY2); y++)
                for (int x = Math.Max(0, clipX1); x < Math.Min(surface.Width, clipX2); x++)
                {
                    double u = x + 0.5, v = y + 0.5;
                    inverse.TransformPoint(ref u, ref v);
                    u = x0 + ((u - x0) % xStep + xStep) % xStep;
                    v = y0 + ((v - y0) % yStep + yStep) % yStep;
                    if (u >= x1 || v >= y1) continue;
                    int tx = (int)((u - x0) * sx), ty = (int)((y1 - v) * sy);
                    if (tx < 0 || ty < 0 || tx >= tile.Width || ty >= tile.Height) continue;
                    tile.GetPixel(tx, ty, tilePixel, 0);
                    double a = tilePixel[3] / 255.0 * node.Alpha;
                    if (a > 0.002) Blend(x, y, tilePixel[0], tilePixel[1], tilePixel[2], a);
                }
        }

        // ---- soft masks --------------------------------------------------------------------
        // The mask group's content (between BeginSoftMask and EndSoftMask) is drawn onto a surface of
        // the page's size, over the backdrop colour for a luminosity mask; EndSoftMask turns it into
        // one opacity byte a pixel (luminosity or alpha, through the transfer function), and every
        // later node whose soft mask it is scales its opacity by it. Transparency groups are drawn
        // straight onto the page surface.
        private readonly Dictionary<GraphicSoftMask, byte[]> softMasks = new Dictionary<GraphicSoftMask, byte[]>();
        private readonly Stack<object[]> softMaskStack = new Stack<object[]>();
        private byte[] softMask;

        private void UseSoftMask(PdfRenderNode node)
            => softMask = node.SoftMask != null && softMasks.TryGetValue(node.SoftMask, out byte[] mask) ? mask : null;

        public void BeginSoftMask(PdfRenderNode node, double sx, double sy)
        {
            var mask = (node.DisplayItem as object[])?[0] as GraphicSoftMask;
            softMaskStack.Push(new object[] { surface, SaveClip(), mask });
            if (surface == null) return;
            var maskSurface = new PdfArgbIntRenderingSurface(new int[surface.Width * surface.Height], 0, 0, surface.Width, surface.Height);
            if (mask != null && mask.Luminosity)
            {
                PdfColorSpace cs = (mask.Mask?.TransparencyGroup as PdfTransparencyGroup)?.ColorSpace ?? new PdfGrayColorSpace();
                var backdrop = new byte[4];
                if (mask.BackdropColor != null && mask.BackdropColor.Length >= cs.ColorComponentCount)
                    cs.ConvertToRgb(mask.BackdropColor, 0, backdrop, 0);
                maskSurface.Clear(backdrop[0], backdrop[1], backdrop[2], 255);
            }
            surface = maskSurface;
            softMask = null;
        }

        public void EndSoftMask(PdfRenderNode node)
        {
            if (softMaskStack.Count == 0) return;
            object[] saved = softMaskStack.Pop();
            var mask = saved[2] as GraphicSoftMask;
            PdfRenderingSurface maskSurface = surface;
            surface = saved[0] as PdfRenderingSurface;
            RestoreClip((object[])saved[1]);
            if (mask == null || maskSurface == null || surface == null) return;
            var values = new byte[maskSurface.Width * maskSurface.Height];
            var transfer = new double[1];
            for (int y = 0; y < maskSurface.Height; y++)
                for (int x = 0; x < maskSurface.Width; x++)
                {
                    maskSurface.GetPixel(x, y, pixel, 0);
                    double v = mask.Luminosity ? (0.3 * pixel[0] + 0.59 * pixel[1] + 0.11 * pixel[2]) / 255.0 : pixel[3] / 255.0;
                    if (mask.TransferFunction != null)
                    {
                        transfer[0] = v;
                        double[] f = mask.TransferFunction.Calculate(transfer);
                        if (f != null && f.Length > 0) v = f[0];
                    }
                    values[y * maskSurface.Width + x] = (byte)Math.Round(Math.Min(1, Math.Max(0, v)) * 255);
                }
            softMasks[mask] = values;
        }

        public void SetSoftMask(PdfRenderNode node) => UseSoftMask(node);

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
