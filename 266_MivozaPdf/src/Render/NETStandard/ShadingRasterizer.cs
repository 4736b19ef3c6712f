/*
 * Rasterizes PDF smooth shadings (function-based, axial, radial, free-form triangle mesh and
 * lattice mesh) into 32-bit pixel buffers. Each kind has three overloads: strip surfaces with
 * jagged int rows, strip surfaces with jagged byte rows, and a general surface whose int or byte
 * bitmap is one flat array. The function, axial and radial renderers visit every device pixel and
 * map it back through an inverted matrix into shading space. They then evaluate the shading there,
 * or read a 256-entry color table built beforehand from the shading's Domain. The mesh renderers
 * pull vertices from a ServerQueue, assemble triangles and pass them to FillTriangle, which scans
 * each triangle with IntersectEdge and interpolates vertex colors linearly. Int buffers receive
 * bytes in B,G,R,A order and byte buffers in R,G,B,A order, and pixels the shading does not reach
 * are left as they were.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Declares no fields, and every method is static and allocates its own scratch arrays per
    /// call, so the surface passed in is the only state shared between calls.
    /// </summary>
    internal class ShadingRasterizer
    {
        /// <summary>
        /// Entry count of the axial and radial color tables. Each entry holds four bytes, which is
        /// why those tables are 1024 bytes long and why a table position is clamped to 255.
        /// </summary>
        internal const int ColorTableSize = 256;

        public ShadingRasterizer() { }

        /// <summary>
        /// Produces the single matrix that function shadings use to take a device pixel to the
        /// coordinates where Domain is tested. It inverts the CTM, inverts the shading dictionary's
        /// Matrix entry, and multiplies the two inverses together.
        /// </summary>
        private static PdfMatrix GetInverseShadingMatrix(GraphicShading shading, PdfMatrix ctm)
        {
            // Stays as the default-constructed matrix when the dictionary has no Matrix entry or
            // the entry is not an array.
            PdfMatrix shadingMatrix = new PdfMatrix();
            PdfCosArray matrixArray = shading.CosShading[PdfNames.Matrix] as PdfCosArray;
            if (matrixArray != null)
            {
                shadingMatrix = new PdfMatrix(matrixArray.GetElementAsNumber(0), matrixArray.GetElementAsNumber(1), matrixArray.GetElementAsNumber(2),
                    matrixArray.GetElementAsNumber(3), matrixArray.GetElementAsNumber(4), matrixArray.GetElementAsNumber(5));
            }
            PdfMatrix result = new PdfMatrix(ctm);
            result.Invert();
            PdfMatrix inverseShading = new PdfMatrix(shadingMatrix);
            inverseShading.Invert();
            // Combines the two inverses, so that one TransformPoint per pixel performs both the
            // device-to-user step and the user-to-shading step.
            result.Multiply(inverseShading, true);
            return result;
        }

        /// <summary>
        /// Finds where edge (x0,y0)-(x1,y1) crosses the horizontal line at integer y. On a hit it
        /// writes the crossing into x and returns true; otherwise it returns false and leaves x
        /// unchanged.
        /// </summary>
        private static bool IntersectEdge(int y, double x0, double y0, double x1, double y1, ref double x)
        {
            // Horizontal edges never report a crossing, which also keeps the division below free
            // of a zero denominator. Rows along a flat edge still get their span from the two
            // edges that meet its ends.
            if (y0 == y1)
                return false;
            // The y range check includes both endpoints whichever way the edge runs, so a row
            // passing exactly through a vertex counts as a hit on both edges that share it.
            if (y0 < y1)
            {
                if (y < y0 || y > y1)
                    return false;
            }
            else if (y < y1 || y > y0)
                return false;
            // Linear interpolation along the edge. Example: edge (0,0)-(10,4) at y = 2 gives x = 0
            // + 10*2/4 = 5.
            x = x0 +
                (x1 - x0)*(y - y0)/
                (y1 - y0);
            return true;
        }

        /// <summary>
        /// Evaluates the shading once per pixel; no table is built because the color depends on two
        /// coordinates. Pixels whose mapped point falls outside the Domain rectangle keep their
        /// previous value.
        /// </summary>
        internal static void RenderFunctionShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
        {
            PdfMatrix inverse = GetInverseShadingMatrix(shading, matrix);
            if (inverse == null)
                return;
            // Domain is read as [xmin xmax ymin ymax] and defaults to the unit square. An array
            // with fewer than four numbers makes the method return without drawing.
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null && domain.Length < 4)
                return;
            double xMin = domain != null ? domain.GetElementAsNumber(0) : 0;
            double xMax = domain != null ? domain.GetElementAsNumber(1) : 1;
            double yMin = domain != null ? domain.GetElementAsNumber(2) : 0;
            double yMax = domain != null ? domain.GetElementAsNumber(3) : 1;
            int width = surface.Width;
            int height = surface.Height;
            double[] point = new double[2];
            double[] color;
            // Slot 3 is set to alpha once before the loops. The int overload packs alpha
            // separately, while the byte overloads copy all four bytes, so this slot supplies
            // their alpha byte.
            byte[] rgb = new byte[4];
            rgb[3] = (byte) alpha;
            int[][] bitmap = surface.Bitmap;
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    // The pixel's integer column and row are mapped as they are, so each pixel is
                    // sampled at its top-left corner rather than its centre.
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    // The test is inclusive at both ends. With the default domain, a point at x =
                    // 1.0 is shaded and x = 1.0001 is skipped.
                    if (x < xMin || x > xMax || y < yMin || y > yMax)
                        continue;
                    point[0] = x;
                    point[1] = y;
                    color = shading.CalculateColor(point);
                    shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                    // Packs the pixel as 0xAARRGGBB. Example: alpha 255 with RGB 0x10,0x20,0x30
                    // gives 0xFF102030. When alpha is 128 or more the int is negative, but its bit
                    // pattern is still the packed value.
                    bitmap[row][col] = (alpha << 24) + (rgb[0] << 16) + (rgb[1] << 8) + rgb[2];
                }
            }
        }

        /// <summary>
        /// Same sampling as the int strip overload, but each pixel becomes four bytes at offset
        /// col*4 within its row.
        /// </summary>
        internal static void RenderFunctionShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
        {
            PdfMatrix inverse = GetInverseShadingMatrix(shading, matrix);
            if (inverse == null)
                return;
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null && domain.Length < 4)
                return;
            double xMin = domain != null ? domain.GetElementAsNumber(0) : 0;
            double xMax = domain != null ? domain.GetElementAsNumber(1) : 1;
            double yMin = domain != null ? domain.GetElementAsNumber(2) : 0;
            double yMax = domain != null ? domain.GetElementAsNumber(3) : 1;
            int width = surface.Width;
            int height = surface.Height;
            double[] point = new double[2];
            double[] color;
            byte[] rgb = new byte[4];
            rgb[3] = (byte) alpha;
            byte[][] bitmap = surface.Bitmap;
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    if (x < xMin || x > xMax || y < yMin || y > yMax)
                        continue;
                    point[0] = x;
                    point[1] = y;
                    color = shading.CalculateColor(point);
                    shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                    // Copies rgb as R,G,B followed by the alpha stored in slot 3.
                    Buffer.BlockCopy(rgb, 0, bitmap[row], col*4, 4);
                }
            }
        }

        /// <summary>
        /// Colors each pixel by projecting it onto the axis from (x0,y0) to (x1,y1), turning the
        /// projection into a table index from 0 to 255, and copying that four-byte entry. Shading
        /// is evaluated only 256 times, not once per pixel.
        /// </summary>
        internal static void RenderAxialShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
        {
            PdfCosArray coords = shading.CosShading[PdfNames.Coords] as PdfCosArray;
            // An axial shading needs four Coords. A missing or shorter array makes the method
            // return without drawing.
            if (coords == null || coords.Length < 4)
                return;
            double x0 = coords.GetElementAsNumber(0);
            double y0 = coords.GetElementAsNumber(1);
            double x1 = coords.GetElementAsNumber(2);
            double y1 = coords.GetElementAsNumber(3);
            double t0 = 0;
            double t1 = 1;
            // Domain supplies the parameter range t0..t1 sampled by the table, and defaults to
            // 0..1. An array with only one element is ignored and the default is kept.
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null)
            {
                if (domain.Length > 1)
                {
                    t0 = domain.GetElementAsNumber(0);
                    t1 = domain.GetElementAsNumber(1);
                }
            }
            int width = surface.Width;
            int height = surface.Height;
            double dx = x1 - x0;
            double dy = y1 - y0;
            // Squared axis length, used to divide the dot product so that the start point projects
            // to 0 and the end point to 1.
            double lengthSquared = dx*dx + dy*dy;
            // Pixels are mapped back through the inverse of matrix alone, and the result is
            // compared directly with Coords.
            PdfMatrix inverse = new PdfMatrix(matrix);
            inverse.Invert();
            int[][] bitmap = surface.Bitmap;
            // With these offsets a table entry holds B,G,R,A bytes. Copied into an int on a
            // little-endian machine, those bytes read as 0xAARRGGBB, the same packing the function
            // renderer builds arithmetically.
            int alphaOffset = 3;
            int redOffset = 2;
            int greenOffset = 1;
            int blueOffset = 0;
            double[] input = new double[1];
            double[] color;
            byte[] colorTable = new byte[1024];
            byte[] rgb = new byte[3];
            for (int index = 0; index < ColorTableSize; index++)
            {
                // Entry index samples t0 + (t1-t0)*index/256. With domain 0..1, entry 0 samples 0,
                // entry 128 samples 0.5, and entry 255 samples 255/256 = 0.99609375.
                input[0] = (t1 - t0)*index/256 + t0;
                color = shading.CalculateColor(input);
                shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                colorTable[4*index + alphaOffset] = (byte) alpha;
                colorTable[4*index + redOffset] = rgb[0];
                colorTable[4*index + greenOffset] = rgb[1];
                colorTable[4*index + blueOffset] = rgb[2];
            }
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    // Normalised projection scaled by 255. Example: axis (0,0)-(100,0) with a
                    // pixel mapping to (50,7) gives (50*100 + 7*0)/10000*255 = 127.5, truncated to
                    // 127. The cast truncates toward zero, so projections in (-1/255, 0) become
                    // index 0 without the Extend check.
                    int position = (int) (((x - x0)*dx + (y - y0)*dy)/lengthSquared*255);
                    // Pixels before the start of the axis are painted with the first entry only
                    // when Extend[0] is set; otherwise they are skipped.
                    if (position < 0)
                    {
                        if (!shading.Extend[0])
                            continue;
                        position = 0;
                    }
                    else if (position >= ColorTableSize)
                    {
                        if (!shading.Extend[1])
                            continue;
                        position = 255;
                    }
                    // Buffer.BlockCopy counts in bytes even when the destination is an int array,
                    // so byte offset col*4 lands on the col-th int of the row.
                    Buffer.BlockCopy(colorTable, position*4, bitmap[row], col*4, 4);
                }
            }
        }

        /// <summary>
        /// Same algorithm as the int strip overload, writing into byte rows.
        /// </summary>
        internal static void RenderAxialShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
        {
            PdfCosArray coords = shading.CosShading[PdfNames.Coords] as PdfCosArray;
            if (coords == null || coords.Length < 4)
                return;
            double x0 = coords.GetElementAsNumber(0);
            double y0 = coords.GetElementAsNumber(1);
            double x1 = coords.GetElementAsNumber(2);
            double y1 = coords.GetElementAsNumber(3);
            double t0 = 0;
            double t1 = 1;
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null)
            {
                if (domain.Length > 1)
                {
                    t0 = domain.GetElementAsNumber(0);
                    t1 = domain.GetElementAsNumber(1);
                }
            }
            int width = surface.Width;
            int height = surface.Height;
            double dx = x1 - x0;
            double dy = y1 - y0;
            double lengthSquared = dx*dx + dy*dy;
            PdfMatrix inverse = new PdfMatrix(matrix);
            inverse.Invert();
            // R,G,B,A order, so each four-byte table entry can be copied into the byte row without
            // reordering.
            int redOffset = 0;
            int greenOffset = 1;
            int blueOffset = 2;
            int alphaOffset = 3;
            byte[][] bitmap = surface.Bitmap;
            double[] input = new double[1];
            double[] color;
            byte[] colorTable = new byte[1024];
            byte[] rgb = new byte[3];
            for (int index = 0; index < ColorTableSize; index++)
            {
                input[0] = (t1 - t0)*index/256 + t0;
                color = shading.CalculateColor(input);
                shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                colorTable[4*index + alphaOffset] = (byte) alpha;
                colorTable[4*index + redOffset] = rgb[0];
                colorTable[4*index + greenOffset] = rgb[1];
                colorTable[4*index + blueOffset] = rgb[2];
            }
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    // Same projection and truncation as in the int strip overload, with the same
                    // 0..255 index range.
                    int position = (int) (((x - x0)*dx + (y - y0)*dy)/lengthSquared*255);
                    if (position < 0)
                    {
                        if (!shading.Extend[0])
                            continue;
                        position = 0;
                    }
                    else if (position >= ColorTableSize)
                    {
                        if (!shading.Extend[1])
                            continue;
                        position = 255;
                    }
                    Buffer.BlockCopy(colorTable, position*4, bitmap[row], col*4, 4);
                }
            }
        }

        /// <summary>
        /// Finds, for each pixel, the parameter s of the circle that passes through it, in the
        /// family whose centre and radius move linearly from (x0,y0,r0) at s=0 to (x1,y1,r1) at
        /// s=1. It then looks up the color table at s*255.
        /// </summary>
        internal static void RenderRadialShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
        {
            PdfCosArray coords = shading.CosShading[PdfNames.Coords] as PdfCosArray;
            // Needs six Coords (x0 y0 r0 x1 y1 r1). A missing or shorter array draws nothing.
            if (coords == null || coords.Length < 6)
                return;
            double x0 = coords.GetElementAsNumber(0);
            double y0 = coords.GetElementAsNumber(1);
            double r0 = coords.GetElementAsNumber(2);
            double x1 = coords.GetElementAsNumber(3);
            double y1 = coords.GetElementAsNumber(4);
            double r1 = coords.GetElementAsNumber(5);
            double t0 = 0;
            double t1 = 1;
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null)
            {
                if (domain.Length > 1)
                {
                    t0 = domain.GetElementAsNumber(0);
                    t1 = domain.GetElementAsNumber(1);
                }
            }
            // Setting |p - c(s)| = r(s), with c(s) = c0 + s(c1-c0) and r(s) = r0 + s(r1-r0), gives
            // quadA*s² + quadB*s + quadC = 0. quadA is |c1-c0|² - (r1-r0)², so it does not depend
            // on the pixel and is computed once.
            double quadA = (x0 - x1)*(x0 - x1) + (y0 - y1)*(y0 - y1) - (r0 - r1)*(r0 - r1);
            int width = surface.Width;
            int height = surface.Height;
            PdfMatrix inverse = new PdfMatrix(matrix);
            inverse.Invert();
            // True when the start circle strictly encloses the end circle. The centre distance is
            // truncated before the comparison, so a distance of 2.9 is compared as 2.
            bool startContainsEnd = false;
            if (r0 > r1)
            {
                // Example: centres 3 apart with r0 = 10 and r1 = 5 give 3 < 5, so the start circle
                // contains the end circle and root selection below prefers the smaller s.
                if ((int) Math.Sqrt((x0 - x1)*(x0 - x1) + (y0 - y1)*(y0 - y1)) < r0 - r1)
                    startContainsEnd = true;
            }
            // Same B,G,R,A entry layout as the axial int overload, so an entry copied into an int
            // reads as 0xAARRGGBB on little-endian machines.
            int redOffset = 2;
            int greenOffset = 1;
            int blueOffset = 0;
            int alphaOffset = 3;
            int[][] bitmap = surface.Bitmap;
            double[] input = new double[1];
            double[] color;
            byte[] colorTable = new byte[1024];
            byte[] rgb = new byte[3];
            for (int index = 0; index < ColorTableSize; index++)
            {
                input[0] = (t1 - t0)*index/256 + t0;
                color = shading.CalculateColor(input);
                shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                colorTable[4*index + alphaOffset] = (byte) alpha;
                colorTable[4*index + redOffset] = rgb[0];
                colorTable[4*index + greenOffset] = rgb[1];
                colorTable[4*index + blueOffset] = rgb[2];
            }
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    // quadB and quadC depend on the mapped pixel p = (x,y): quadB =
                    // -2((p-c0)·(c1-c0) + r0(r1-r0)) and quadC = |p-c0|² - r0².
                    double quadB = -2*((x - x0)*(x1 - x0) + (y - y0)*(y1 - y0) + r0*(r1 - r0));
                    double quadC = (x - x0)*(x - x0) + (y - y0)*(y - y0) - r0*r0;
                    double s;
                    int position;
                    // When quadA is zero the equation is linear and its single root is taken
                    // directly. This branch skips the negative-radius test applied to the
                    // quadratic roots.
                    if (quadA == 0)
                    {
                        s = -quadC/quadB;
                    }
                    else
                    {
                        // A negative discriminant means no circle of the family passes through the
                        // pixel, so the pixel is left untouched.
                        double discriminant = quadB*quadB - 4*quadA*quadC;
                        if (discriminant < 0)
                            continue;
                        double root = Math.Sqrt(discriminant);
                        double sLow, sHigh;
                        // Dividing by a negative quadA swaps which formula gives the larger root,
                        // so the two branches keep sLow <= sHigh.
                        if (quadA > 0)
                        {
                            sLow = (-quadB - root)/(2*quadA);
                            sHigh = (-quadB + root)/(2*quadA);
                        }
                        else
                        {
                            sHigh = (-quadB - root)/(2*quadA);
                            sLow = (-quadB + root)/(2*quadA);
                        }
                        // Later circles (larger s) cover earlier ones, so the larger root is
                        // normally used. It falls back to sLow only when sHigh lies past 1 and the
                        // end is not extended. When the start circle contains the end, the roles
                        // flip and the smaller root is preferred while it is non-negative or
                        // Extend[0] is set.
                        if (startContainsEnd)
                        {
                            if (sLow >= 0 || shading.Extend[0])
                                s = sLow;
                            else
                                s = sHigh;
                        }
                        else
                        {
                            if (sHigh <= 1 || shading.Extend[1])
                                s = sHigh;
                            else
                                s = sLow;
                        }
                        // A circle with negative radius does not exist, so a root that implies one
                        // leaves the pixel unpainted. Example with concentric circles, r0 = 0 and
                        // r1 = 100: a pixel 50 from the centre gives quadA = -10000, quadB = 0 and
                        // quadC = 2500, so sHigh = 0.5, radius 50 and table index 127.
                        if (r0 + s*(r1 - r0) < 0)
                            continue;
                    }
                    // s in 0..1 maps to 0..255 with truncation, so s = 1 lands on 255 without
                    // needing Extend[1].
                    position = (int) (s*255);
                    if (position < 0)
                    {
                        if (!shading.Extend[0])
                            continue;
                        position = 0;
                    }
                    // Checked separately rather than as an else branch; since the first check can
                    // only set position to 0, at most one clamp ever applies.
                    if (position >= ColorTableSize)
                    {
                        if (!shading.Extend[1])
                            continue;
                        position = 255;
                    }
                    Buffer.BlockCopy(colorTable, position*4, bitmap[row], col*4, 4);
                }
            }
        }

        /// <summary>
        /// Same circle solution as the int strip overload, writing R,G,B,A bytes into byte rows.
        /// </summary>
        internal static void RenderRadialShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
        {
            PdfCosArray coords = shading.CosShading[PdfNames.Coords] as PdfCosArray;
            if (coords == null || coords.Length < 6)
                return;
            double x0 = coords.GetElementAsNumber(0);
            double y0 = coords.GetElementAsNumber(1);
            double r0 = coords.GetElementAsNumber(2);
            double x1 = coords.GetElementAsNumber(3);
            double y1 = coords.GetElementAsNumber(4);
            double r1 = coords.GetElementAsNumber(5);
            double t0 = 0;
            double t1 = 1;
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null)
            {
                if (domain.Length > 1)
                {
                    t0 = domain.GetElementAsNumber(0);
                    t1 = domain.GetElementAsNumber(1);
                }
            }
            // Pixel-independent quadratic coefficient, as in the int strip overload.
            double quadA = (x0 - x1)*(x0 - x1) + (y0 - y1)*(y0 - y1) -
                           (r0 - r1)*(r0 - r1);
            int width = surface.Width;
            int height = surface.Height;
            PdfMatrix inverse = new PdfMatrix(matrix);
            inverse.Invert();
            // Truncated centre distance compared with r0 - r1, exactly as in the int strip
            // overload.
            bool startContainsEnd = false;
            if (r0 > r1)
            {
                if ((int) Math.Sqrt((x0 - x1)*(x0 - x1) + (y0 - y1)*(y0 - y1)) <
                    r0 - r1)
                    startContainsEnd = true;
            }
            int redOffset = 0;
            int greenOffset = 1;
            int blueOffset = 2;
            int alphaOffset = 3;
            byte[][] bitmap = surface.Bitmap;
            double[] input = new double[1];
            double[] color;
            byte[] colorTable = new byte[1024];
            byte[] rgb = new byte[3];
            for (int index = 0; index < ColorTableSize; index++)
            {
                input[0] = (t1 - t0)*index/256 + t0;
                color = shading.CalculateColor(input);
                shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                colorTable[4*index + alphaOffset] = (byte) alpha;
                colorTable[4*index + redOffset] = rgb[0];
                colorTable[4*index + greenOffset] = rgb[1];
                colorTable[4*index + blueOffset] = rgb[2];
            }
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    double quadB = -2*
                                   ((x - x0)*(x1 - x0) +
                                    (y - y0)*(y1 - y0) +
                                    r0*(r1 - r0));
                    double quadC = (x - x0)*(x - x0) + (y - y0)*(y - y0) -
                                   r0*r0;
                    double s;
                    int position;
                    // Linear case: one root, no negative-radius test.
                    if (quadA == 0)
                    {
                        s = -quadC/quadB;
                    }
                    else
                    {
                        double discriminant = quadB*quadB - 4*quadA*quadC;
                        if (discriminant < 0)
                            continue;
                        double root = Math.Sqrt(discriminant);
                        double sLow = 0;
                        double sHigh = 0;
                        if (quadA > 0)
                        {
                            sLow = (-quadB - root)/(2*quadA);
                            sHigh = (-quadB + root)/(2*quadA);
                        }
                        else
                        {
                            sHigh = (-quadB - root)/(2*quadA);
                            sLow = (-quadB + root)/(2*quadA);
                        }
                        // Same root preference: the smaller root when the start circle encloses
                        // the end, otherwise the larger.
                        if (startContainsEnd)
                        {
                            if (sLow >= 0 || shading.Extend[0])
                                s = sLow;
                            else
                                s = sHigh;
                        }
                        else if (sHigh <= 1 || shading.Extend[1])
                            s = sHigh;
                        else
                            s = sLow;
                        // Skips roots that would need a negative radius.
                        if (r0 + s*(r1 - r0) < 0)
                            continue;
                    }
                    // Maps s to a table index; the two clamps below only apply when the matching
                    // Extend flag is set.
                    position = (int) (s*255);
                    if (position < 0)
                    {
                        if (!shading.Extend[0])
                            continue;
                        position = 0;
                    }
                    if (position >= ColorTableSize)
                    {
                        if (!shading.Extend[1])
                            continue;
                        position = 255;
                    }
                    Buffer.BlockCopy(colorTable, position*4, bitmap[row], col*4, 4);
                }
            }
        }

        /// <summary>
        /// Decodes a stream of vertices, each carrying an edge flag, into triangles and fills each
        /// triangle as soon as it is complete. Decoding stops when the reader reports EndOfData.
        /// </summary>
        internal static void RenderFreeFormShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
        {
            ServerQueue reader = new ServerQueue();
            if (!reader.Initialize(shading))
                return;
            var triangle = new[] {new ServerScope(), new ServerScope(), new ServerScope()};
            while (!reader.EndOfData)
            {
                ServerScope vertex = new ServerScope();
                // The flag returned for the first vertex of each step decides how the triangle is
                // formed. Flags returned by the two extra reads below are ignored.
                var edgeFlag = reader.ReadVertex(vertex, matrix);
                // Flag 0 starts a fresh triangle: this vertex plus the next two read into the
                // existing slot objects, which are then overwritten in place.
                if (edgeFlag == 0)
                {
                    triangle[0] = vertex;
                    for (int i = 1; i < 3; i++)
                        reader.ReadVertex(triangle[i], matrix);
                }
                else
                {
                    // Flag 1 keeps the last two vertices (b,c), giving (b,c,new). Any other
                    // non-zero flag keeps vertex a and the last vertex, giving (a,c,new), matching
                    // the mesh edge-flag rules of the PDF format.
                    if (edgeFlag == 1)
                        triangle[0] = triangle[1];
                    triangle[1] = triangle[2];
                    triangle[2] = vertex;
                }
                // Called once per decoded vertex step, so a strip of n vertices after a flag-0
                // triangle produces n more triangles.
                FillTriangle(surface, alpha, triangle);
            }
        }

        /// <summary>
        /// Same triangle assembly as the int strip overload, filling byte rows.
        /// </summary>
        internal static void RenderFreeFormShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
        {
            ServerQueue reader = new ServerQueue();
            if (!reader.Initialize(shading))
                return;
            var triangle = new[] {new ServerScope(), new ServerScope(), new ServerScope()};
            while (!reader.EndOfData)
            {
                ServerScope vertex = new ServerScope();
                var edgeFlag = reader.ReadVertex(vertex, matrix);
                if (edgeFlag == 0)
                {
                    triangle[0] = vertex;
                    for (int i = 1; i < 3; i++)
                        reader.ReadVertex(triangle[i], matrix);
                }
                else
                {
                    if (edgeFlag == 1)
                        triangle[0] = triangle[1];
                    triangle[1] = triangle[2];
                    triangle[2] = vertex;
                }
                FillTriangle(surface, alpha, triangle);
            }
        }

        /// <summary>
        /// Reads the mesh one row of verticesPerRow vertices at a time and fills the quadrilateral
        /// cells between each pair of consecutive rows as two triangles.
        /// </summary>
        internal static void RenderLatticeShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
        {
            // A lattice needs at least two vertices per row to form a cell. The upper bound keeps
            // verticesPerRow*2 below int overflow when the buffer is sized.
            var verticesPerRow = (int) shading.CosShading.GetKeyValueAsNumber(PdfNames.VerticesPerRow, 0);
            if (verticesPerRow < 2 || verticesPerRow > int.MaxValue/2)
                return;
            ServerQueue reader = new ServerQueue();
            if (!reader.Initialize(shading))
                return;
            // Buffer holding two rows. The halves alternate between "previous row" and "row being
            // read", so every row is read only once.
            ServerScope[] vertices = new ServerScope[verticesPerRow*2];
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = new ServerScope();
            // The first row goes into the lower half. If even that cannot be read, nothing is
            // drawn.
            if (!reader.ReadVertices(vertices, 0, verticesPerRow, matrix))
                return;
            int curr = 0;
            // Loops until ReadVertices reports failure, which is the only exit. Example with
            // verticesPerRow = 3: the first row fills slots 0..2, the next fills 3..5, and the row
            // after that overwrites 0..2 while 3..5 serves as the previous row.
            while (true)
            {
                int index1 = curr*verticesPerRow;
                int index2 = (1 - curr)*verticesPerRow;
                if (!reader.ReadVertices(vertices, index2, verticesPerRow, matrix))
                    return;
                ServerScope[] tmp = new ServerScope[3];
                // Cell i, between columns i-1 and i, splits into (prev[i], new[i-1], prev[i-1])
                // and (prev[i], new[i-1], new[i]). The shared diagonal runs from prev[i] to
                // new[i-1].
                for (int i = 1; i < verticesPerRow; i++)
                {
                    tmp[0] = vertices[index1 + i];
                    tmp[1] = vertices[index2 + i - 1];
                    tmp[2] = vertices[index1 + i - 1];
                    // tmp can be reused and its third slot swapped at once because FillTriangle
                    // only reads the vertices during the call.
                    FillTriangle(surface, alpha, tmp);
                    tmp[2] = vertices[index2 + i];
                    FillTriangle(surface, alpha, tmp);
                }
                // Swaps the halves, so the row just read becomes the previous row for the next
                // pass.
                curr = 1 - curr;
            }
        }

        /// <summary>
        /// Same row-pair decomposition as the int strip overload, filling byte rows.
        /// </summary>
        internal static void RenderLatticeShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
        {
            var verticesPerRow = (int) shading.CosShading.GetKeyValueAsNumber(PdfNames.VerticesPerRow, 0);
            if (verticesPerRow < 2 || verticesPerRow > int.MaxValue/2)
                return;
            ServerQueue reader = new ServerQueue();
            if (!reader.Initialize(shading))
                return;
            var vertices = new ServerScope[verticesPerRow*2];
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = new ServerScope();
            if (!reader.ReadVertices(vertices, 0, verticesPerRow, matrix))
                return;
            int curr = 0;
            while (true)
            {
                int index1 = curr*verticesPerRow;
                int index2 = (1 - curr)*verticesPerRow;
                if (!reader.ReadVertices(vertices, index2, verticesPerRow, matrix))
                    return;
                var tmp = new ServerScope[3];
                for (int i = 1; i < verticesPerRow; i++)
                {
                    tmp[0] = vertices[index1 + i];
                    tmp[1] = vertices[index2 + i - 1];
                    tmp[2] = vertices[index1 + i - 1];
                    FillTriangle(surface, alpha, tmp);
                    tmp[2] = vertices[index2 + i];
                    FillTriangle(surface, alpha, tmp);
                }
                curr = 1 - curr;
            }
        }

        /// <summary>
        /// Scan-converts one triangle. For every integer row from floor of the smallest y to
        /// ceiling of the largest, clipped to the surface, it finds where the edges cross the row,
        /// interpolates the vertex colors along those edges, and fills the span between the two
        /// crossings with colors interpolated across it.
        /// </summary>
        private static void FillTriangle(PdfStripRenderingSurface<int> surface, int alpha, ServerScope[] vertices)
        {
            double yMin = vertices[0].y;
            double yMax = vertices[0].y;
            for (int i = 1; i < 3; i++)
            {
                if (yMin > vertices[i].y)
                    yMin = vertices[i].y;
                if (yMax < vertices[i].y)
                    yMax = vertices[i].y;
            }
            // A triangle whose vertices share one y has no height and covers no row.
            if (yMin == yMax)
                return;
            // Rows are clipped to 0..height-1 here, and spans are clipped to 0..width below, so
            // vertices outside the surface are allowed.
            int firstRow = (int) Math.Floor(yMin);
            int lastRow = (int) Math.Ceiling(yMax);
            if (firstRow < 0)
                firstRow = 0;
            int dx = surface.Width;
            int dy = surface.Height;
            var pixel = new byte[4];
            var xbuf = new double[3];
            var tbuf = new double[3];
            var sbuf = new double[3];
            var vbuf = new double[3];
            // ppW, ppA and ppR receive the interpolated red, green and blue, and ppG receives
            // alpha. With these positions the bytes land as B,G,R,A, matching the int layout used
            // by the other renderers.
            int ppW = 2;
            int ppA = 1;
            int ppR = 0;
            int ppG = 3;
            var bitmap = surface.Bitmap;
            pixel[ppG] = (byte) alpha;
            if (lastRow >= dy)
                lastRow = dy - 1;
            for (int y = firstRow; y <= lastRow; y++)
            {
                // Each edge that crosses row y stores its crossing x and its interpolated red,
                // green and blue under the same count index. Colors are interpolated with the same
                // fraction (y - from.y)/(to.y - from.y) as the x position.
                int count = 0;
                for (int i = 0; i < 3; i++)
                {
                    var from = vertices[i];
                    var to = vertices[(i + 1)%3];
                    if (IntersectEdge(y, from.x, from.y, to.x, to.y, ref xbuf[count]))
                    {
                        tbuf[count] = from.red + (to.red - from.red)*(y - from.y)/(to.y - from.y);
                        sbuf[count] = from.green +
                                      (to.green - from.green)*(y - from.y)/(to.y - from.y);
                        vbuf[count] = from.blue + (to.blue - from.blue)*(y - from.y)/(to.y - from.y);
                        count++;
                    }
                }
                // Only rows with exactly two crossings are filled. A row passing exactly through
                // the middle vertex gets three crossings (that vertex's two edges plus the
                // opposite edge) and stays unpainted for this triangle.
                if (count != 2)
                    continue;
                int i1, i2, first, second;
                // Orders the two crossings left to right and widens the span outward to whole
                // pixels. Example: crossings at 3.4 and 7.2 give i1 = 3 and i2 = 8.
                if (xbuf[0] < xbuf[1])
                {
                    i1 = (int) Math.Floor(xbuf[0]);
                    i2 = (int) Math.Ceiling(xbuf[1]);
                    first = 0;
                    second = 1;
                }
                else
                {
                    i1 = (int) Math.Floor(xbuf[1]);
                    i2 = (int) Math.Ceiling(xbuf[0]);
                    first = 1;
                    second = 0;
                }
                int x = i1;
                int end1 = i2;
                // Clips the span to the surface width while keeping i1 and i2 unclipped, so the
                // color steps stay relative to the true span ends.
                if (x < 0)
                    x = 0;
                if (end1 > dx)
                    end1 = dx;
                // Per-pixel color step across the span. When i1 equals i2 the step divides by
                // zero, but the loop below then runs zero times because the start is not below the
                // end.
                double f1 = (tbuf[second] - tbuf[first])/(i2 - i1);
                double f2 = (sbuf[second] - sbuf[first])/(i2 - i1);
                double f3 = (vbuf[second] - vbuf[first])/(i2 - i1);
                // Starting colors, advanced by (x - i1) steps when the left end was clipped at 0.
                double c1 = tbuf[first] + (x - i1)*f1;
                double c2 = sbuf[first] + (x - i1)*f2;
                double c3 = vbuf[first] + (x - i1)*f3;
                // The step is added before each write, so pixel xj receives left + (xj - i1 +
                // 1)*step, and the last pixel, i2 - 1, receives exactly the right edge's color.
                for (int xj = x; xj < end1; xj++)
                {
                    c1 += f1;
                    c2 += f2;
                    c3 += f3;
                    // Components are scaled by 255 and rounded by adding 0.5, so 0.5 becomes 128
                    // and 1.0 becomes 255.
                    pixel[ppW] = (byte) (c1*255 + 0.5);
                    pixel[ppA] = (byte) (c2*255 + 0.5);
                    pixel[ppR] = (byte) (c3*255 + 0.5);
                    // The byte offset xj*4 addresses the xj-th int of the row, because
                    // Buffer.BlockCopy counts bytes.
                    Buffer.BlockCopy(pixel, 0, bitmap[y], xj*4, 4);
                }
            }
        }

        /// <summary>
        /// Same scan conversion as the int strip overload, with R,G,B,A byte positions.
        /// </summary>
        private static void FillTriangle(PdfStripRenderingSurface<byte> surface, int alpha, ServerScope[] vertices)
        {
            double yMin = vertices[0].y;
            double yMax = vertices[0].y;
            for (int i = 1; i < 3; i++)
            {
                if (yMin > vertices[i].y)
                    yMin = vertices[i].y;
                if (yMax < vertices[i].y)
                    yMax = vertices[i].y;
            }
            if (yMin == yMax)
                return;
            int firstRow = (int) Math.Floor(yMin);
            int lastRow = (int) Math.Ceiling(yMax);
            if (firstRow < 0)
                firstRow = 0;
            int dx = surface.Width;
            int dy = surface.Height;
            var pixel = new byte[4];
            var xbuf = new double[3];
            var tbuf = new double[3];
            var sbuf = new double[3];
            var vbuf = new double[3];
            // Red, green, blue and alpha at byte positions 0..3 of each pixel in the byte row.
            int ppW = 0;
            int ppA = 1;
            int ppR = 2;
            int ppG = 3;
            var bitmap = surface.Bitmap;
            pixel[ppG] = (byte) alpha;
            if (lastRow >= dy)
                lastRow = dy - 1;
            for (int y = firstRow; y <= lastRow; y++)
            {
                int count = 0;
                for (int i = 0; i < 3; i++)
                {
                    var from = vertices[i];
                    var to = vertices[(i + 1)%3];
                    if (IntersectEdge(y, from.x, from.y, to.x, to.y, ref xbuf[count]))
                    {
                        tbuf[count] = from.red + (to.red - from.red)*(y - from.y)/(to.y - from.y);
                        sbuf[count] = from.green +
                                      (to.green - from.green)*(y - from.y)/(to.y - from.y);
                        vbuf[count] = from.blue + (to.blue - from.blue)*(y - from.y)/(to.y - from.y);
                        count++;
                    }
                }
                if (count != 2)
                    continue;
                int i1, i2, first, second;
                if (xbuf[0] < xbuf[1])
                {
                    i1 = (int) Math.Floor(xbuf[0]);
                    i2 = (int) Math.Ceiling(xbuf[1]);
                    first = 0;
                    second = 1;
                }
                else
                {
                    i1 = (int) Math.Floor(xbuf[1]);
                    i2 = (int) Math.Ceiling(xbuf[0]);
                    first = 1;
                    second = 0;
                }
                int x = i1;
                int end1 = i2;
                if (x < 0)
                    x = 0;
                if (end1 > dx)
                    end1 = dx;
                double f1 = (tbuf[second] - tbuf[first])/(i2 - i1);
                double f2 = (sbuf[second] - sbuf[first])/(i2 - i1);
                double f3 = (vbuf[second] - vbuf[first])/(i2 - i1);
                double c1 = tbuf[first] + (x - i1)*f1;
                double c2 = sbuf[first] + (x - i1)*f2;
                double c3 = vbuf[first] + (x - i1)*f3;
                for (int xj = x; xj < end1; xj++)
                {
                    c1 += f1;
                    c2 += f2;
                    c3 += f3;
                    pixel[ppW] = (byte) (c1*255 + 0.5);
                    pixel[ppA] = (byte) (c2*255 + 0.5);
                    pixel[ppR] = (byte) (c3*255 + 0.5);
                    Buffer.BlockCopy(pixel, 0, bitmap[y], xj*4, 4);
                }
            }
        }

        /// <summary>
        /// Function-shading renderer for a general surface whose bitmap is one flat array. Pixel
        /// (col,row) sits at element row*width + col. Surfaces that are neither the int nor the
        /// byte kind are left undrawn.
        /// </summary>
        internal static void RenderFunctionShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
        {
            PdfMatrix inverse = GetInverseShadingMatrix(shading, matrix);
            if (inverse == null)
                return;
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null && domain.Length < 4)
                return;
            double xMin = domain != null ? domain.GetElementAsNumber(0) : 0;
            double xMax = domain != null ? domain.GetElementAsNumber(1) : 1;
            double yMin = domain != null ? domain.GetElementAsNumber(2) : 0;
            double yMax = domain != null ? domain.GetElementAsNumber(3) : 1;
            int width = surface.Width;
            int height = surface.Height;
            double[] point = new double[2];
            double[] color;
            byte[] rgb = new byte[4];
            rgb[3] = (byte) alpha;
            // The int surface is tried first. It packs 0xAARRGGBB arithmetically and returns, so
            // the byte path below only runs for the byte kind.
            var intSurface = surface as PdfIntRenderingSurface;
            if (intSurface != null)
            {
                var intBitmap = intSurface.Bitmap;
                for (int row = 0; row < height; row++)
                    for (int col = 0; col < width; col++)
                    {
                        float x = col;
                        float y = row;
                        inverse.TransformPoint(ref x, ref y);
                        if (x < xMin || x > xMax || y < yMin || y > yMax)
                            continue;
                        point[0] = x;
                        point[1] = y;
                        color = shading.CalculateColor(point);
                        shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                        // Flat index, so rows are assumed to be exactly width ints apart.
                        intBitmap[row*width + col] = (alpha << 24) + (rgb[0] << 16) + (rgb[1] << 8) + rgb[2];
                    }
                return;
            }
            // Anything that is neither an int nor a byte surface returns without drawing.
            var byteSurface = surface as PdfByteRenderingSurface;
            if (byteSurface == null)
                return;
            var byteBitmap = byteSurface.Bitmap;
            for (int row = 0; row < height; row++)
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    if (x < xMin || x > xMax || y < yMin || y > yMax)
                        continue;
                    point[0] = x;
                    point[1] = y;
                    color = shading.CalculateColor(point);
                    shading.ColorSpace.ConvertToRgb(color, 0, rgb, 0);
                    // Byte offset (row*width + col)*4 addresses the start of the pixel's four
                    // bytes in the flat byte bitmap.
                    Buffer.BlockCopy(rgb, 0, byteBitmap, (row*width + col)*4, 4);
                }
        }

        /// <summary>
        /// Axial renderer for a general surface. It picks the byte layout from the surface kind,
        /// builds the same 256-entry table, and copies entries into one flat bitmap.
        /// </summary>
        internal static void RenderAxialShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
        {
            PdfCosArray coords = shading.CosShading[PdfNames.Coords] as PdfCosArray;
            if (coords == null || coords.Length < 4)
                return;
            double x0 = coords.GetElementAsNumber(0);
            double y0 = coords.GetElementAsNumber(1);
            double x1 = coords.GetElementAsNumber(2);
            double y1 = coords.GetElementAsNumber(3);
            double t0 = 0;
            double t1 = 1;
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null)
            {
                if (domain.Length > 1)
                {
                    t0 = domain.GetElementAsNumber(0);
                    t1 = domain.GetElementAsNumber(1);
                }
            }
            int width = surface.Width;
            int height = surface.Height;
            double dx = x1 - x0;
            double dy = y1 - y0;
            double lengthSquared = dx*dx + dy*dy;
            PdfMatrix inverse = new PdfMatrix(matrix);
            inverse.Invert();
            // Held as Array because Buffer.BlockCopy accepts either an int[] or a byte[] and
            // counts bytes in both, so one copy call serves both surface kinds.
            Array bitmap = null;
            int redOffset = 0;
            int greenOffset = 0;
            int blueOffset = 0;
            int alphaOffset = 0;
            var intSurface = surface as PdfIntRenderingSurface;
            if (intSurface != null)
            {
                bitmap = intSurface.Bitmap;
                // B,G,R,A table order for int surfaces, so a copied entry reads as 0xAARRGGBB on
                // little-endian machines.
                alphaOffset = 3;
                redOffset = 2;
                greenOffset = 1;
                blueOffset = 0;
            }
            else
            {
                var byteSurface = surface as PdfByteRenderingSurface;
                if (byteSurface != null)
                {
                    // R,G,B,A table order for byte surfaces.
                    redOffset = 0;
                    greenOffset = 1;
                    blueOffset = 2;
                    alphaOffset = 3;
                    bitmap = byteSurface.Bitmap;
                }
            }
            // Neither surface kind matched, so there is nothing to write into.
            if (bitmap == null)
                return;
            var valueBuf = new double[1];
            double[] auxBuf;
            byte[] kTmp = new byte[1024];
            byte[] cTmp = new byte[3];
            for (int index = 0; index < ColorTableSize; index++)
            {
                // Samples t0 + (t1-t0)*index/256, as in the strip overloads.
                valueBuf[0] = (t1 - t0)*index/256 + t0;
                auxBuf = shading.CalculateColor(valueBuf);
                shading.ColorSpace.ConvertToRgb(auxBuf, 0, cTmp, 0);
                kTmp[4*index + alphaOffset] = (byte) alpha;
                kTmp[4*index + redOffset] = cTmp[0];
                kTmp[4*index + greenOffset] = cTmp[1];
                kTmp[4*index + blueOffset] = cTmp[2];
            }
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    // Normalised projection onto the axis, scaled to 0..255 and truncated toward
                    // zero.
                    int dval = (int) (((x - x0)*dx + (y - y0)*dy)/lengthSquared*255);
                    if (dval < 0)
                    {
                        if (!shading.Extend[0])
                            continue;
                        dval = 0;
                    }
                    else if (dval >= ColorTableSize)
                    {
                        if (!shading.Extend[1])
                            continue;
                        dval = 255;
                    }
                    // (row*width + col)*4 is a byte offset, valid for both the int and the byte
                    // flat bitmaps.
                    Buffer.BlockCopy(kTmp, dval*4, bitmap, (row*width + col)*4, 4);
                }
            }
        }

        /// <summary>
        /// Radial renderer for a general surface. Root finding and root selection are those of the
        /// strip overloads, and pixels are written into one flat bitmap whose layout depends on the
        /// surface kind.
        /// </summary>
        internal static void RenderRadialShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
        {
            PdfCosArray coords = shading.CosShading[PdfNames.Coords] as PdfCosArray;
            if (coords == null || coords.Length < 6)
                return;
            double x0 = coords.GetElementAsNumber(0);
            double y0 = coords.GetElementAsNumber(1);
            double r0 = coords.GetElementAsNumber(2);
            double x1 = coords.GetElementAsNumber(3);
            double y1 = coords.GetElementAsNumber(4);
            double r1 = coords.GetElementAsNumber(5);
            double t0 = 0;
            double t1 = 1;
            PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
            if (domain != null)
            {
                if (domain.Length > 1)
                {
                    t0 = domain.GetElementAsNumber(0);
                    t1 = domain.GetElementAsNumber(1);
                }
            }
            // The pixel-independent coefficient |c1-c0|² - (r1-r0)².
            double quadA = (x0 - x1)*(x0 - x1) + (y0 - y1)*(y0 - y1) - (r0 - r1)*(r0 - r1);
            int width = surface.Width;
            int height = surface.Height;
            PdfMatrix inverse = new PdfMatrix(matrix);
            inverse.Invert();
            // Start circle strictly encloses the end circle, judged on the truncated centre
            // distance.
            bool startContainsEnd = false;
            if (r0 > r1)
            {
                if ((int) Math.Sqrt((x0 - x1)*(x0 - x1) + (y0 - y1)*(y0 - y1)) < r0 - r1)
                    startContainsEnd = true;
            }
            // Int surfaces take B,G,R,A entries and byte surfaces R,G,B,A, so one byte-level copy
            // yields the right pixel in either.
            Array bitmap = null;
            int redOffset = 0;
            int greenOffset = 0;
            int blueOffset = 0;
            int alphaOffset = 0;
            var intSurface = surface as PdfIntRenderingSurface;
            if (intSurface != null)
            {
                bitmap = intSurface.Bitmap;
                alphaOffset = 3;
                redOffset = 2;
                greenOffset = 1;
                blueOffset = 0;
            }
            else
            {
                var byteSurface = surface as PdfByteRenderingSurface;
                if (byteSurface != null)
                {
                    redOffset = 0;
                    greenOffset = 1;
                    blueOffset = 2;
                    alphaOffset = 3;
                    bitmap = byteSurface.Bitmap;
                }
            }
            // Returns before any table work when the surface is neither kind.
            if (bitmap == null)
                return;
            var valueBuf = new double[1];
            double[] auxBuf;
            byte[] kTmp = new byte[1024];
            byte[] cTmp = new byte[3];
            for (int index = 0; index < ColorTableSize; index++)
            {
                valueBuf[0] = (t1 - t0)*index/256 + t0;
                auxBuf = shading.CalculateColor(valueBuf);
                shading.ColorSpace.ConvertToRgb(auxBuf, 0, cTmp, 0);
                kTmp[4*index + alphaOffset] = (byte) alpha;
                kTmp[4*index + redOffset] = cTmp[0];
                kTmp[4*index + greenOffset] = cTmp[1];
                kTmp[4*index + blueOffset] = cTmp[2];
            }
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    float x = col;
                    float y = row;
                    inverse.TransformPoint(ref x, ref y);
                    double quadB = -2*((x - x0)*(x1 - x0) + (y - y0)*(y1 - y0) + r0*(r1 - r0));
                    double quadC = (x - x0)*(x - x0) + (y - y0)*(y - y0) - r0*r0;
                    double s;
                    int position;
                    // Linear case: a single root, and no negative-radius test.
                    if (quadA == 0)
                    {
                        s = -quadC/quadB;
                    }
                    else
                    {
                        double discriminant = quadB*quadB - 4*quadA*quadC;
                        if (discriminant < 0)
                            continue;
                        double root = Math.Sqrt(discriminant);
                        double sLow, sHigh;
                        if (quadA > 0)
                        {
                            sLow = (-quadB - root)/(2*quadA);
                            sHigh = (-quadB + root)/(2*quadA);
                        }
                        else
                        {
                            sHigh = (-quadB - root)/(2*quadA);
                            sLow = (-quadB + root)/(2*quadA);
                        }
                        // The smaller root is preferred when the start circle encloses the end;
                        // otherwise the larger root, unless it lies past 1 without Extend[1].
                        if (startContainsEnd)
                        {
                            if (sLow >= 0 || shading.Extend[0])
                                s = sLow;
                            else
                                s = sHigh;
                        }
                        else
                        {
                            if (sHigh <= 1 || shading.Extend[1])
                                s = sHigh;
                            else
                                s = sLow;
                        }
                        // Roots that would need a negative radius leave the pixel untouched.
                        if (r0 + s*(r1 - r0) < 0)
                            continue;
                    }
                    position = (int) (s*255);
                    if (position < 0)
                    {
                        if (!shading.Extend[0])
                            continue;
                        position = 0;
                    }
                    if (position >= ColorTableSize)
                    {
                        if (!shading.Extend[1])
                            continue;
                        position = 255;
                    }
                    // Byte offset of the pixel in the flat bitmap, for both element types.
                    Buffer.BlockCopy(kTmp, position*4, bitmap, (row*width + col)*4, 4);
                }
            }
        }

        /// <summary>
        /// Free-form mesh renderer for a general surface, using the same edge-flag triangle
        /// assembly as the strip overloads.
        /// </summary>
        internal static void RenderFreeFormShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
        {
            ServerQueue reader = new ServerQueue();
            if (!reader.Initialize(shading))
                return;
            var triangle = new[] {new ServerScope(), new ServerScope(), new ServerScope()};
            while (!reader.EndOfData)
            {
                ServerScope vertex = new ServerScope();
                var edgeFlag = reader.ReadVertex(vertex, matrix);
                // Flag 0 reads two more vertices into the existing slots; their own flags are
                // ignored.
                if (edgeFlag == 0)
                {
                    triangle[0] = vertex;
                    for (int i = 1; i < 3; i++)
                        reader.ReadVertex(triangle[i], matrix);
                }
                else
                {
                    // Flag 1 gives (b,c,new); other non-zero flags give (a,c,new).
                    if (edgeFlag == 1)
                        triangle[0] = triangle[1];
                    triangle[1] = triangle[2];
                    triangle[2] = vertex;
                }
                FillTriangle(surface, alpha, triangle);
            }
        }

        /// <summary>
        /// Lattice renderer for a general surface: two alternating row halves, each cell filled as
        /// two triangles, stopping when a row cannot be read.
        /// </summary>
        internal static void RenderLatticeShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
        {
            var verticesPerRow = (int) shading.CosShading.GetKeyValueAsNumber(PdfNames.VerticesPerRow, 0);
            // Rows need at least two vertices, and the cap keeps the doubled buffer size from
            // overflowing.
            if (verticesPerRow < 2 || verticesPerRow > int.MaxValue/2)
                return;
            ServerQueue reader = new ServerQueue();
            if (!reader.Initialize(shading))
                return;
            ServerScope[] vertices = new ServerScope[verticesPerRow*2];
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = new ServerScope();
            if (!reader.ReadVertices(vertices, 0, verticesPerRow, matrix))
                return;
            int curr = 0;
            while (true)
            {
                int index1 = curr*verticesPerRow;
                int index2 = (1 - curr)*verticesPerRow;
                // The only exit from the loop below is a failed row read.
                if (!reader.ReadVertices(vertices, index2, verticesPerRow, matrix))
                    return;
                ServerScope[] tmp = new ServerScope[3];
                // Cell i splits along the diagonal from previous[i] to new[i-1].
                for (int i = 1; i < verticesPerRow; i++)
                {
                    tmp[0] = vertices[index1 + i];
                    tmp[1] = vertices[index2 + i - 1];
                    tmp[2] = vertices[index1 + i - 1];
                    FillTriangle(surface, alpha, tmp);
                    tmp[2] = vertices[index2 + i];
                    FillTriangle(surface, alpha, tmp);
                }
                curr = 1 - curr;
            }
        }

        /// <summary>
        /// Scan-converts one triangle into a flat int or byte bitmap, choosing the byte positions
        /// from the surface kind. Pixel (xj, y) starts at byte (y*width + xj)*4.
        /// </summary>
        private static void FillTriangle(PdfRenderingSurface surface, int alpha, ServerScope[] vertices)
        {
            double yMin = vertices[0].y;
            double yMax = vertices[0].y;
            for (int i = 1; i < 3; i++)
            {
                if (yMin > vertices[i].y)
                    yMin = vertices[i].y;
                if (yMax < vertices[i].y)
                    yMax = vertices[i].y;
            }
            if (yMin == yMax)
                return;
            int firstRow = (int) Math.Floor(yMin);
            int lastRow = (int) Math.Ceiling(yMax);
            if (firstRow < 0)
                firstRow = 0;
            int dx = surface.Width;
            int dy = surface.Height;
            var pixel = new byte[4];
            var xbuf = new double[3];
            var tbuf = new double[3];
            var sbuf = new double[3];
            var vbuf = new double[3];
            // Kept as Array so one BlockCopy call writes into either an int[] or a byte[] bitmap.
            Array byt = null;
            int ppW = 0;
            int ppA = 0;
            int ppR = 0;
            int ppG = 0;
            var intSurface = surface as PdfIntRenderingSurface;
            if (intSurface != null)
            {
                byt = intSurface.Bitmap;
                // Int surfaces: alpha at byte 3, red at 2, green at 1, blue at 0.
                ppG = 3;
                ppW = 2;
                ppA = 1;
                ppR = 0;
            }
            else
            {
                var byteSurface = surface as PdfByteRenderingSurface;
                if (byteSurface != null)
                {
                    // Byte surfaces: red, green, blue and alpha at bytes 0..3.
                    ppW = 0;
                    ppA = 1;
                    ppR = 2;
                    ppG = 3;
                    byt = byteSurface.Bitmap;
                }
            }
            // Alpha is constant for the whole triangle, so it is written into the pixel buffer
            // once and only the three color bytes change per pixel.
            pixel[ppG] = (byte) alpha;
            if (lastRow >= dy)
                lastRow = dy - 1;
            for (int y = firstRow; y <= lastRow; y++)
            {
                int count = 0;
                for (int i = 0; i < 3; i++)
                {
                    var from = vertices[i];
                    var to = vertices[(i + 1)%3];
                    // Collects up to three crossings for row y, each with its interpolated color.
                    // Only rows with exactly two crossings are filled.
                    if (IntersectEdge(y, from.x, from.y, to.x, to.y, ref xbuf[count]))
                    {
                        tbuf[count] = from.red + (to.red - from.red)*(y - from.y)/(to.y - from.y);
                        sbuf[count] = from.green +
                                      (to.green - from.green)*(y - from.y)/(to.y - from.y);
                        vbuf[count] = from.blue + (to.blue - from.blue)*(y - from.y)/(to.y - from.y);
                        count++;
                    }
                }
                if (count != 2)
                    continue;
                int i1, i2, first, second;
                if (xbuf[0] < xbuf[1])
                {
                    i1 = (int) Math.Floor(xbuf[0]);
                    i2 = (int) Math.Ceiling(xbuf[1]);
                    first = 0;
                    second = 1;
                }
                else
                {
                    i1 = (int) Math.Floor(xbuf[1]);
                    i2 = (int) Math.Ceiling(xbuf[0]);
                    first = 1;
                    second = 0;
                }
                int x = i1;
                int end1 = i2;
                if (x < 0)
                    x = 0;
                if (end1 > dx)
                    end1 = dx;
                // Per-pixel color steps over the unclipped span i1..i2, so clipping at 0 or width
                // does not stretch the gradient.
                double f1 = (tbuf[second] - tbuf[first])/(i2 - i1);
                double f2 = (sbuf[second] - sbuf[first])/(i2 - i1);
                double f3 = (vbuf[second] - vbuf[first])/(i2 - i1);
                double c1 = tbuf[first] + (x - i1)*f1;
                double c2 = sbuf[first] + (x - i1)*f2;
                double c3 = vbuf[first] + (x - i1)*f3;
                // The step is added before each write, so the last pixel, i2 - 1, gets the right
                // edge's color.
                for (int xj = x; xj < end1; xj++)
                {
                    c1 += f1;
                    c2 += f2;
                    c3 += f3;
                    pixel[ppW] = (byte) (c1*255 + 0.5);
                    pixel[ppA] = (byte) (c2*255 + 0.5);
                    pixel[ppR] = (byte) (c3*255 + 0.5);
                    // The flat offset uses dx, the surface width, as the row stride, and counts
                    // bytes for both bitmap types.
                    Buffer.BlockCopy(pixel, 0, byt, (y*dx + xj)*4, 4);
                }
            }
        }
    }
}
