// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A shading read from its dictionary (types 1 to 7): colour space, functions, Extend, Background
// and BBox; CalculateColor evaluates the functions (one n-out function or n 1-out functions) at a
// point of the shading's parameter space, or passes the colour through when there is none.
#pragma warning disable
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicShading
    {
        internal PdfCosDictionary CosShading { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfColorSpace ColorSpace { get; set; }
        internal bool[] Extend { get; set; } = new bool[2];
        internal global::Mivoza.Pdf.Graphics.PdfMatrix Matrix { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfMatrix CTM { get; set; }
        internal global::Mivoza.Pdf.PdfFunctions.PdfFunction[] Functions { get; set; } = new PdfFunction[0];
        internal bool UseBackground { get; set; }
        internal double[] Background { get; set; }
        internal double[] Bbox { get; set; } = new double[4];

        internal double[] CalculateColor(double[] p0)
        {
            if (Functions.Length == 0)
                return p0;
            if (Functions.Length == 1)
                return Functions[0]?.Calculate(p0) ?? new double[ColorSpace?.ColorComponentCount ?? 1];
            var color = new double[Functions.Length];
            for (int i = 0; i < Functions.Length; i++)
            {
                double[] value = Functions[i]?.Calculate(p0);
                color[i] = value != null && value.Length > 0 ? value[0] : 0;
            }
            return color;
        }

        /// <summary>Reads a shading dictionary (or stream, for the mesh types).</summary>
        internal static global::Mivoza.Pdf.Rendering.Core.GraphicShading Create(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0)
        {
            if (p0 == null)
                return null;
            var shading = new GraphicShading { CosShading = p0 };
            if (p0[PdfNames.ColorSpace] != null)
                shading.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(p0[PdfNames.ColorSpace]);
            var functions = new List<PdfFunction>();
            PdfCosObject function = p0["/Function"];
            if (function is PdfCosArray array)
            {
                for (int i = 0; i < array.Length; i++)
                    if (array[i] is PdfCosDictionary item)
                        functions.Add(PdfFunction.CreateFromCosFunction(item));
            }
            else if (function is PdfCosDictionary single)
            {
                functions.Add(PdfFunction.CreateFromCosFunction(single));
            }
            shading.Functions = functions.ToArray();
            if (p0["/Extend"] is PdfCosArray extend && extend.Length >= 2)
                shading.Extend = new[] { (extend[0] as PdfCosBoolean)?.Value ?? false, (extend[1] as PdfCosBoolean)?.Value ?? false };
            if (p0[PdfNames.Background] is PdfCosArray background)
            {
                shading.Background = background.UnregisterDirectory();
                shading.UseBackground = shading.ColorSpace != null && shading.Background.Length >= shading.ColorSpace.ColorComponentCount;
            }
            if (p0[PdfNames.BBox] is PdfCosArray bbox && bbox.Length >= 4)
            {
                double[] b = bbox.UnregisterDirectory();
                shading.Bbox = new[] { System.Math.Min(b[0], b[2]), System.Math.Min(b[1], b[3]), System.Math.Max(b[0], b[2]), System.Math.Max(b[1], b[3]) };
            }
            return shading;
        }

        internal static global::Mivoza.Pdf.Rendering.Core.GraphicShading IncreaseControl(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) => Create(p0);

        /// <summary>The device box the shading can cover: its BBox when it has one, else unbounded.</summary>
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox GetBounds(global::Mivoza.Pdf.Graphics.PdfMatrix p0)
        {
            if (Bbox[0] < Bbox[2] && Bbox[1] < Bbox[3])
            {
                double[] r = p0.TransformRectangle(Bbox[0], Bbox[1], Bbox[2], Bbox[3]);
                return new BoundingBox(r[0], r[1], r[2], r[3]);
            }
            return new BoundingBox(int.MinValue / 2, int.MinValue / 2, int.MaxValue / 2, int.MaxValue / 2);
        }
    }
}
