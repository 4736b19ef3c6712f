// Missing from the shipped part: written for the build from its callers (the project toolkit).
namespace Mivoza.Pdf
{
    /// <summary>Text style of an outline entry (/F flags: italic 1, bold 2).</summary>
    public enum PdfOutlineItemVisualStyle
    {
        Normal = 0,
        Italic = 1,
        Bold = 2,
        BoldItalic = 3,
    }
}
