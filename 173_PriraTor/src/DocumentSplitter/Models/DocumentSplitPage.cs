/*
 * Pairs a page's location in a source PDF with that page's index entry; both are fixed at
 * construction.
 */
namespace DocumentSplitter.Models
{
    public class DocumentSplitPage
    {
        public DocumentSplitPage(PdfPageReference reference, PageIndexData index_data)
        {
            Reference = reference;
            IndexData = index_data;
        }

        public PdfPageReference Reference { get; }
        public PageIndexData IndexData { get; }
    }
}
