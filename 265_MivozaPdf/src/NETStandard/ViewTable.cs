// Missing from the shipped part: written for the build from its callers. The page helpers under
// the names that most of the library calls them by; the work is PageHelper's (inherited page
// attributes, standard/visual coordinate conversions, merging resources, preparing fonts).
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard
{
    internal sealed class ViewTable
    {
        internal static PdfCosObject GetInheritedValue(PdfCosDictionary node, PdfCosName key) => PageHelper.GetInheritedValue(node, key);

        internal static PdfPoint ToVisualPoint(PdfPoint point, PdfPage page) => PageHelper.ToVisualPoint(point, page);

        internal static void ToVisualPoint(PdfPoint point, double llx, double lly, double urx, double ury, int rotation) => PageHelper.ToVisualPoint(point, llx, lly, urx, ury, rotation);

        internal static PdfPoint ToStandardPoint(PdfPoint point, PdfPage page) => PageHelper.ToStandardPoint(point, page);

        internal static PdfStandardRectangle ToStandardRectangle(PdfVisualRectangle rectangle, PdfPage page) => PageHelper.ToStandardRectangle(rectangle, page);

        internal static PdfVisualRectangle ToVisualRectangle(PdfStandardRectangle rectangle, PdfPage page) => PageHelper.ToVisualRectangle(rectangle, page);

        internal static PdfCosDictionary MergeResources(PdfCosDictionary first, PdfCosDictionary second) => PageHelper.MergeResources(first, second);

        internal static void EmbedFonts(PdfCosDictionary resources, Dictionary<PdfCosDictionary, PdfCosDictionary> processed, int embedVersion) => PageHelper.EmbedFonts(resources, processed, embedVersion);
    }
}
