/*
 * Builds the barcode and batch-identity properties shown for one page of the batch held in a batch
 * context. The private iterator yields up to seven name/value pairs in a fixed order. First come
 * the type and value of the batch barcode summary, then those of the first and second barcode
 * summaries of the document that contains the page, and last a preview of the batch id.
 * GetProperties runs the iterator to completion and returns the list as an already-completed task.
 * Each group is skipped when its source is null, so the list can be empty.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.DocumentPropertyProviders;

public class BatchContextPropertiesProvider : IDocumentPropertiesProvider
{
    public BatchContextPropertiesProvider(BatchContext batch_context, int page_index, ILogger logger)
    {
        _batchContext = batch_context;
        _pageIndex = page_index;
        _logger = logger;
    }

    /// <summary>
    /// No asynchronous work happens here: the iterator is fully enumerated before returning, so
    /// callers always receive a finished list.
    /// </summary>
    public Task<List<DocumentProperty>> GetProperties()
    {
        return Task.FromResult(GetBatchContextProperties().ToList());
    }

    private IEnumerable<DocumentProperty> GetBatchContextProperties()
    {
        var batch = _batchContext.Batch;

        // Maps the page index to its owning document; DocumentIndex then picks that document from
        // the batch's document list.
        var page_mapping = batch?.LookupPage(_pageIndex);

        var document = batch?.Documents[page_mapping.DocumentIndex];

        if (batch?.BarcodeSummary is not null)
        {
            // A null name from BarcodeNameFromType is replaced by an empty string, so the type
            // property is still emitted.
            yield return new DocumentProperty
            {
                Name = "Batch (1) Barcode Type",
                Value = BarcodeRecognition.BarcodeNameFromType(batch.BarcodeSummary.Type, _logger) ?? ""
            };

            yield return new DocumentProperty
            {
                Name = "Batch (1) Barcode Value",
                Value = batch.BarcodeSummary.Value1
            };
        }

        if (document?.Barcode1Summary is not null)
        {
            yield return new DocumentProperty
            {
                Name = "Doc (1) Barcode Type",
                Value = BarcodeRecognition.BarcodeNameFromType(document.Barcode1Summary.Type, _logger) ?? ""
            };
            yield return new DocumentProperty
            {
                Name = "Doc (1) Barcode Value",
                Value = document.Barcode1Summary.Value1
            };
        }

        if (document?.Barcode2Summary is not null)
        {
            yield return new DocumentProperty
            {
                Name = "Doc (2) Barcode Type",
                Value = BarcodeRecognition.BarcodeNameFromType(document.Barcode2Summary.Type, _logger) ??
                        ""
            };
            yield return new DocumentProperty
            {
                Name = "Doc (2) Barcode Value",
                Value = document.Barcode2Summary.Value1
            };
        }

        var prefix_suffix = _batchContext?.Batch?.Id?.GetPreview();

        // Null, empty or whitespace-only previews add no property.
        if (!string.IsNullOrWhiteSpace(prefix_suffix))
        {
            yield return new DocumentProperty
            {
                Name = "Batch Prefix+Suffix",
                Value = prefix_suffix
            };
        }
    }

    private readonly BatchContext _batchContext;
    private readonly int _pageIndex;
    private readonly ILogger _logger;
}
