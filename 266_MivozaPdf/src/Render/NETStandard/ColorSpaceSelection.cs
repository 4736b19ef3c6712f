// Missing from the shipped part: written for the build from its callers.
// The CS and cs operators of the render parsers (ViewAttribute, AssemblyStream): the named colour
// space (a device name or a /ColorSpace resource) becomes the stroke or fill colour space, and the
// colour is reset to that space's initial value (all zeros, black for the device spaces).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal static class ColorSpaceSelection
    {
        internal static PdfColorSpace Resolve(PdfCosName name, object context)
        {
            if (name == null) return new PdfGrayColorSpace();
            switch (name.Value)
            {
                case "/DeviceRGB": case "/RGB": return new PdfRgbColorSpace();
                case "/DeviceGray": case "/G": return new PdfGrayColorSpace();
                case "/DeviceCMYK": case "/CMYK": return new PdfCmykColorSpace();
            }
            PdfCosDictionary resources = null;
            if (context is PdfContentStreamContainer container) resources = container.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            else if (context is PdfCosDictionary d) resources = d[PdfNames.Resources] as PdfCosDictionary ?? d;
            PdfCosObject cos = resources != null ? PdfContentStreamContainer.UncheckDockingPane(resources, PdfNames.ColorSpace, name) : null;
            if (cos == null && name.Value == "/Pattern") cos = name;
            return cos != null ? PdfColorSpace.CreateFromCosColorSpace(cos) : new PdfGrayColorSpace();
        }

        internal static void Select(PdfGraphicsState state, PdfCosName name, object context, bool stroke)
        {
            PdfColorSpace cs = Resolve(name, context);
            double[] initial = new double[System.Math.Max(1, cs.ColorComponentCount)];
            if (stroke) { state.StrokeColorSpace = cs; state.StrokeColor = initial; }
            else { state.FillColorSpace = cs; state.FillColor = initial; }
        }
    }
}
