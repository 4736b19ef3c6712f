// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf
{
    public enum PdfPageLayout
    {
        ReaderDefault,
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight,
    }
}
