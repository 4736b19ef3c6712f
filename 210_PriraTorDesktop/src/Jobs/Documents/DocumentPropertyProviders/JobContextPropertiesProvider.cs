/*
 * Supplies identity properties for the document that contains one page of a job's batch. The page
 * index is looked up to a document index, that document is fetched, and up to five named
 * properties are built from the batch and document identifiers. Each property is emitted only when
 * its value is not blank, so the list can be empty.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Documents.DocumentPropertyProviders
{
    internal class JobContextPropertiesProvider : IDocumentPropertiesProvider
    {
        private readonly Job _job;

        private readonly int _pageIndex;

        private readonly AppContext _appContext;

        private readonly ILogger _logger;

        public JobContextPropertiesProvider(Job job, int page_index, AppContext app_context, ILogger logger)
        {
            _job = job;
            _pageIndex = page_index;
            _appContext = app_context;
            _logger = logger;
        }

        /// <summary>
        /// ToList runs the iterator straight away, so lookup errors are thrown by this call itself
        /// rather than through the returned task, which is already completed.
        /// </summary>
        public Task<List<DocumentProperty>> GetProperties() => Task.FromResult(GetBatchContextProperties().ToList());

        private IEnumerable<DocumentProperty> GetBatchContextProperties()
        {
            var batch = _job.BatchContext.Batch;
            var page_mapping = batch.LookupPage(_pageIndex);
            var document = batch.Documents[page_mapping.DocumentIndex];

            // Common documents properties
            if (!string.IsNullOrWhiteSpace(batch?.Id?.Value))
            {
                yield return new DocumentProperty
                {
                    Name = "Batch Prefix+Suffix",
                    Value = batch.Id.Value
                };
            }

            // When the document has no global ID preview, the job configuration's
            // BatchHeaderLastBatchDocId is used instead. If that is blank too, nothing is emitted.
            var unique_doc_id = document.Id?.GlobalDocumentId?.GetPreview() ?? _job.JobConfiguration.BatchHeaderLastBatchDocId;
            if (!string.IsNullOrWhiteSpace(unique_doc_id))
            {
                yield return new DocumentProperty
                {
                    Name = "Unique DOC ID",
                    Value = unique_doc_id
                };
            }

            var unique_doc_id_for_day = document.Id?.GlobalDocumentIdForDay?.GetPreview();
            if (!string.IsNullOrWhiteSpace(unique_doc_id_for_day))
            {
                yield return new DocumentProperty
                {
                    Name = "Unique DOC ID (Daily)",
                    Value = unique_doc_id_for_day
                };
            }

            var doc_id = document.Id?.BatchDocumentId?.GetPreview();
            if (!string.IsNullOrWhiteSpace(doc_id))
            {
                yield return new DocumentProperty
                {
                    Name = "Batch Header Next DOC ID",
                    Value = doc_id
                };
            }

            // The server ID is used as stored, without the preview step that the other IDs go
            // through.
            if (!string.IsNullOrWhiteSpace(document.Id?.ServerAllocatedId))
            {
                yield return new DocumentProperty
                {
                    Name = "Server Allocated ID",
                    Value = document.Id.ServerAllocatedId
                };
            }
        }
    }
}
