/*
 * Builds the placeholder replacer for one document's output. It starts from the job-level replacer
 * and registers handlers for source document properties, scanner capabilities, batch and document
 * identifiers, page counts, barcodes, processed time, redaction count and job settings. The values
 * each handler needs are computed here from the job's batch, the document and its output state.
 * When the output state belongs to a second or later KFI output file, document references from the
 * previous output's integration result are registered as an extra handler.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Integrations;
using PriraTor.Core.Placeholders;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Scanning.Placeholders;
using PriraTor.Documents;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using NodaTime;
using System;
using System.Linq;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Placeholders;

internal static class JobPlaceholderReplacerFactory
{
    public static PlaceholderReplacer Create(AppContext app_context, Job job, BatchDocument document,
        DocumentOutputState document_output_state, bool ignore_discard_pages, ILogger logger)
    {
        var source_document_file = document_output_state.OriginalSourceDocument;
        var source_document_details = source_document_file?.SourceDetails;

        // document-integration placeholder
        var integration_references = (source_document_details as SourceDetailsIntegration)?.DocumentReferences;
        var integration_document_reference_placeholder_handler = new IntegrationDocumentReferencePlaceholderHandler(integration_references, logger);

        // document/batch scan source placeholder
        ScanSource? scan_source = job.BatchContext.Batch.InitialSource == BatchSources.Scanner
            ? document.EarliestScanSource()
            : null;

        // document/batch import date placeholder
        var batch_import_date_time = job.BatchContext.Batch.CompletedDocuments.FirstOrDefault()?.DateCompleted ?? job.BatchContext.Batch.DateCreated;
        // The import date is the first completed document's date, or the batch creation date when
        // no document has completed yet.
        var source_document_placeholder_handler = new SourceDocumentPlaceholderHandler(job.BatchContext.Batch.BaseImportFolder,
            source_document_file, document.SourceDocuments.ToArray(), batch_import_date_time, logger);

        // document/batch barcode placeholders
        var barcode_document_placeholder_handler = new DocumentBarcodePlaceholderHandler(document.Barcode1Summary?.Value1, document.Barcode1Summary?.Value2,
            document.Barcode2Summary?.Value1, document.Barcode2Summary?.Value2);
        // The null-conditional chain passes null values when the batch has no barcode summary.
        var barcode_batch_placeholder_handler = new BatchBarcodePlaceholderHandler(job.BatchContext?.Batch?.BarcodeSummary?.Value1, job.BatchContext?.Batch?.BarcodeSummary?.Value2);

        // document redaction placeholder
        var redacted_snippet_count = document.Pages.Select(p => p.RecognitionResults?.ImportRedactionResult?.RedactedSnippets?.Count ?? 0).DefaultIfEmpty(0).Sum();

        // discarded pages
        var pages_to_discard = ignore_discard_pages
            ? 0
            : DocumentPagesToDiscard.Simplify(job.JobConfiguration.DiscardPagesOptions, job.BatchContext.Batch).ActualPagesToDiscard;

        // The document page count is the output page count minus the discarded pages, e.g. 10
        // output pages with 2 discarded gives 8; ignore_discard_pages set to true makes the
        // deduction zero. The redaction total sums each page's snippet count, treating missing
        // results as 0.
        var job_placeholder_handler = JobUtil.JobPlaceholderReplacer(job.JobConfiguration, app_context, logger)
            .RegisterHandler(new SourcePdfPropertiesPlaceholderHandler(source_document_file, logger))
            .RegisterHandler(new SourceImageTagsPlaceholderHandler(logger, source_document_file!))
            .RegisterHandler(new ScannerCapabilitiesPlaceholderReplacer(scan_source))
            .RegisterHandler(new ScanPagePlaceholderHandler(document))
            .RegisterHandler(new BatchPageCountPlaceholderHandler(job.BatchContext.Batch.OriginalPageCount))
            .RegisterHandler(new BatchIdentifierPlaceholderHandler(job.BatchContext.Batch.Id))
            .RegisterHandler(new DocumentIdentifierPlaceholderHandler(document.Id))
            .RegisterHandler(integration_document_reference_placeholder_handler)
            .RegisterHandler(source_document_placeholder_handler)
            .RegisterHandler(new DocumentPageCountPlaceholderHandler(document.OutputPages().Count() - pages_to_discard));

        // The processed time falls back to the current local time when the output state has no
        // start time.
        var result = job_placeholder_handler
            .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(document_output_state.StartTime ?? DateTime.Now))
            .RegisterHandler(barcode_batch_placeholder_handler)
            .RegisterHandler(barcode_document_placeholder_handler)
            .RegisterHandler(new ImportRedactionCountPlaceholderHandler(redacted_snippet_count))
            .RegisterHandler(new JobDocumentPlaceholderHandler(app_context, job.JobConfiguration, document, job.BatchContext.Batch.InitialSource, logger));

        // For kfi from template outputs created from multiple kfi's: we need a IIntegrationDocumentPlaceholderHandler which
        // will acquire all kfi's from all parts to which `finalise` was later applied.  In this code least, get the previous ones
        // only (from document_output_state).
        
        if (document_output_state.KfiOutputFileNumber > 1)
        {
            // The cast throws InvalidCastException if the document's extended properties are of
            // another type.
            var document_extended_properties = (DocumentExtendedProperties)document.ExtendedProperties;
            var previous_output_number = document_output_state.KfiOutputFileNumber - 1;
            // Single throws unless exactly one stored state has the previous number; e.g. output
            // file 3 looks for the state numbered 2.
            var previous_state = document_extended_properties.OutputStates.Single(s => s.KfiOutputFileNumber == previous_output_number);
            var references = new Core.Integrations.IntegrationDocumentReferences(
                integrationName: previous_state.OutputResult?.DocumentReferences?.IntegrationName ?? string.Empty,
                previous_state.OutputResult?.DocumentReferences);

            // The extra handler is registered only when the previous output produced at least one
            // reference.
            if (references.Count > 0)
            {
                result.RegisterHandler(new IntegrationDocumentReferencePlaceholderHandler(references, logger));
            }
        }
        return result;
    }
}
