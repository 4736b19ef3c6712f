/*
 * Holds one document's number, identifiers, two barcode summaries, base output folder, source and
 * imported index files, and its input and output page counts.
 */
using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    public class DocumentSummary : IDocumentSummary
    {
        private readonly IDocumentPageCollection _inputPages;

        public DocumentSummary(int number, IDocumentPageCollection input_pages,
            IOutputPageCountQuery output_page_count_query)
        {
            Number = number;
            _inputPages = input_pages;
            _outputPageCountQuery = output_page_count_query;
        }

        private readonly IOutputPageCountQuery _outputPageCountQuery;
        
        public int Number { get; }

        public IDocumentIdentifiers Id { get; set; }

        public IDocumentBarcodeSummary Barcode1 { get; set; }

        public IDocumentBarcodeSummary Barcode2 { get; set; }

        public int InputPageCount => _inputPages.Count;

        /// <summary>
        /// Not cached: each read calls Query() on the object passed to the constructor, so the
        /// value can differ between reads.
        /// </summary>
        public int OutputPageCount => _outputPageCountQuery.Query();

        public string BaseOutputFolder { get; set; }

        /// <summary>
        /// Returns the same collection that InputPageCount counts, so Pages.Count matches
        /// InputPageCount.
        /// </summary>
        public IDocumentPageCollection Pages => _inputPages;

        public ISourceFile SourceImportFile { get; set; }

        public ISourceFile ImportedIndexFile { get; set; }
    }
}
