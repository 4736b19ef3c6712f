// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf
{
    public enum PdfDisplayMode
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments,
    }
}
