// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>PDFDocEncoding as used by the form-field text code.</summary>
    public partial class ViewStack : DomainStream
    {
        internal static readonly ViewStack SortAspect = new ViewStack();
    }
}
