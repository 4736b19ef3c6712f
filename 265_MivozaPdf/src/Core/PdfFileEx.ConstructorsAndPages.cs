// Missing from the shipped part: written for the build from its callers.
#pragma warning disable
namespace Mivoza.Pdf.Core
{
    partial class PdfFileEx
    {
        public PdfFileEx(global::System.IO.Stream stream) : base(stream) { }
        internal PdfFileEx(global::System.IO.Stream stream, string password) : base(stream, password, null) { }
        internal dynamic Metadata { get; set; }
        /// <summary>A copy of the page (with what it uses) for another document.</summary>
        public global::Mivoza.Pdf.PdfPage ExtractPage(int pageIndex) => CopyPages(new[] { pageIndex }, true)[0];
    }
}
