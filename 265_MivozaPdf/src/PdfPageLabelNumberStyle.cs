// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf
{
    public enum PdfPageLabelNumberStyle
    {
        None,
        Arabic,
        UppercaseRoman,
        LowercaseRoman,
        UppercaseLetter,
        LowercaseLetter,
    }
}
