/*
 * Describes, as display properties, where one page sits in a batch and where it came from. The
 * private iterator maps the page index to its document and yields position entries. It then adds a
 * separator-page marker when one applies, and either the source file name or the scanner name.
 * GetProperties materialises the list into a completed task.
 */
using PriraTor.Core.Documents.Contexts;
using PriraTor.Documents;

namespace PriraTor.Core.Documents.DocumentPropertyProviders;

public class BatchPropertiesProvider : IDocumentPropertiesProvider
{
    public BatchPropertiesProvider(Batch batch, int page_index)
    {
        _batch = batch;
        _pageIndex = page_index;
    }

    public Task<List<DocumentProperty>> GetProperties()
    {
        return Task.FromResult(GetBatchProperties().ToList());
    }

    private IEnumerable<DocumentProperty> GetBatchProperties()
    {
        var page_mapping = _batch.LookupPage(_pageIndex);

        var document = _batch.Documents[page_mapping.DocumentIndex];

        // With several documents, positions are given both per document and per batch, and
        // zero-based indices are shown one-based: DocumentIndex 1 in a 3-document batch gives "2
        // of 3".
        if (_batch.Documents.Count > 1)
        {
            yield return new DocumentProperty
            {
                Name = "Document",
                Value = $"{page_mapping.DocumentIndex + 1} of {_batch.Documents.Count}"
            };

            yield return new DocumentProperty
            {
                Name = "Document Page",
                Value =
                    $"{page_mapping.DocumentPageIndex + 1} of {document.Pages.Count}"
            };

            yield return new DocumentProperty
            {
                Name = "Batch Page",
                Value = $"{page_mapping.BatchPageIndex + 1} of {_batch.PageCount()}"
            };
        }
        else
        {
            // A single-document batch shows only the batch position, e.g. BatchPageIndex 0 in a
            // 5-page batch gives "1 of 5".
            yield return new DocumentProperty
            {
                Name = "Page", Value = $"{page_mapping.BatchPageIndex + 1} of {_batch.PageCount()}"
            };
        }

        if (page_mapping.Page.SeparatorType == DocumentSeparators.ColourPatch)
        {
            yield return new DocumentProperty
            {
                Name = "Page Type",
                Value = "Document Separator Page"
            };
        }

        // Pages from any source other than Kfi show the file-name part of their source location;
        // Kfi pages show the scanner name instead, or "(unknown)" when the scan source or its name
        // is null.
        if (page_mapping.Page.SourceDocument.SourceFile.Source != FileSources.Kfi)
        {
            yield return new DocumentProperty
            {
                Name = "Original File Name",
                Value = Path.GetFileName(
                    page_mapping.Page.SourceDocument.SourceFile.SourceDetails.SourceLocation)
            };
        }
        else
        {
            var scan_source = page_mapping.Page.ScanSource;

            yield return new DocumentProperty
            {
                Name = "Scanner",
                Value = scan_source?.ScannerName ?? "(unknown)"
            };
        }
    }

    private readonly Batch _batch;
    private readonly int _pageIndex;
}
