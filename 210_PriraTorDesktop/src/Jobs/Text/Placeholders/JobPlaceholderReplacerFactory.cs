/*
 * Builds the placeholder replacer for one document's job output. It starts from the job's base
 * replacer and registers handlers for source file, scanner, batch, document, barcode, redaction
 * and job-level values. The inputs those handlers need are worked out first from the document and
 * its output state. They are the original source, any integration references, the earliest scan
 * source, a completion time, the redaction count and the pages to discard. For output file numbers
 * above 1, the integration references left by the previous output state are also registered.
 */
using System;
using System.Linq;
using PriraTor.Core.Documents.Text.Placeholders;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Images.Enhancements;
using PriraTor.Desktop.Scanning.Text.Placeholders;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using IntegrationDocumentReferencePlaceholderHandler = PriraTor.Core.Placeholders.IntegrationDocumentReferencePlaceholderHandler;
using ScanPagePlaceholderHandler = PriraTor.Desktop.Scanning.Placeholders.ScanPagePlaceholderHandler;
using ScannerCapabilitiesPlaceholderReplacer = PriraTor.Desktop.Scanning.Placeholders.ScannerCapabilitiesPlaceholderReplacer;
using SourceDocumentPlaceholderHandler = PriraTor.Core.Documents.Placeholders.SourceDocumentPlaceholderHandler;
using SourceImageTagsPlaceholderHandler = PriraTor.Core.Documents.Placeholders.SourceImageTagsPlaceholderHandler;
using SourcePdfPropertiesPlaceholderHandler = PriraTor.Core.Documents.Placeholders.SourcePdfPropertiesPlaceholderHandler;

namespace PriraTor.Desktop.Jobs.Text.Placeholders
{
    internal static class JobPlaceholderReplacerFactory
    {
        public static PlaceholderReplacer Create(
            AppContext app_context,
            JobContext job_context,
            BatchDocument document,
            DocumentOutputState document_output_state,
            bool ignore_discard_pages,
            ILogger logger)
        {
            // The original source document may be null; the null-conditional chain then passes
            // null references on to the source handlers.
            var source_document = document_output_state.OriginalSourceDocument;
            // References exist only when the source details are integration details; any other
            // source gives null.
            var integration_document_references = (source_document?.SourceDetails as SourceDetailsIntegration)?.DocumentReferences;

            // The earliest scan source is looked up only for scanner batches; imported batches
            // pass null to the scanner capabilities handler.
            global::PriraTor.Documents.ScanSource earliest_scan_source = job_context.BatchContext.Batch.InitialSource == global::PriraTor.Documents.BatchSources.Scanner ? document.EarliestScanSource() : null;

            // Date time of the first completed document, or if no documents have completed then the date the batch was created.
            NodaTime.Instant instant2 = job_context.BatchContext.Batch.CompletedDocuments.FirstOrDefault()?.DateCompleted ?? job_context.BatchContext.Batch.DateCreated;

            // Adds up the redacted snippets on every page, counting a page with no results at any
            // level as 0. For example, pages with 2, none and 3 snippets give 5, and a document
            // with no pages gives 0.
            int num_redacted_snippets = document.Pages.Select(p => p.RecognitionResults?.ImportRedactionResult?.RedactedSnippets?.Count ?? 0).DefaultIfEmpty(0).Sum();

            // With ignore_discard_pages set, nothing is subtracted from the document page count.
            // Otherwise the count comes from the job's discard options for this batch, so 10
            // output pages with 2 to discard give a page count of 8.
            int actual_pages_to_discard = ignore_discard_pages ? 0 : DocumentPagesToDiscard.Simplify(job_context.Job.DiscardPagesOptions, job_context.BatchContext.Batch).ActualPagesToDiscard;

            // The processed date-time handler falls back to the current local time when the output
            // state has no start time. Barcode handlers receive null for any summary that is
            // missing.
            PlaceholderReplacer placeholder_replacer = JobUtil.JobPlaceholderReplacer(job_context.Job, app_context, logger)
                .RegisterHandler(new SourcePdfPropertiesPlaceholderHandler(source_document, logger))
                .RegisterHandler(new SourceImageTagsPlaceholderHandler(logger, source_document))
                .RegisterHandler(new ScannerCapabilitiesPlaceholderReplacer(earliest_scan_source))
                .RegisterHandler(new ScanPagePlaceholderHandler(document))
                .RegisterHandler(new BatchPageCountPlaceholderHandler(job_context.BatchContext.Batch.OriginalPageCount))
                .RegisterHandler(new BatchIdentifierPlaceholderHandler(job_context.BatchContext.Batch.Id))
                .RegisterHandler(new DocumentIdentifierPlaceholderHandler(document.Id))
                .RegisterHandler(new IntegrationDocumentReferencePlaceholderHandler(integration_document_references, logger))
                .RegisterHandler(new SourceDocumentPlaceholderHandler(job_context.BatchContext.Batch.BaseImportFolder, source_document, document.SourceDocuments.ToArray(), instant2, logger))
                .RegisterHandler(new DocumentPageCountPlaceholderHandler(document.OutputPages().Count() - actual_pages_to_discard))
                .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(document_output_state.StartTime ?? DateTime.Now))
                .RegisterHandler(new BatchBarcodePlaceholderHandler(job_context.BatchContext?.Batch?.BarcodeSummary?.Value1, job_context.BatchContext?.Batch?.BarcodeSummary?.Value2))
                .RegisterHandler(new DocumentBarcodePlaceholderHandler(document.Barcode1Summary?.Value1, document.Barcode1Summary?.Value2, document.Barcode2Summary?.Value1, document.Barcode2Summary?.Value2))
                .RegisterHandler(new ImportRedactionCountPlaceholderHandler(num_redacted_snippets))
                .RegisterHandler(new JobDocumentPlaceholderHandler(app_context, job_context.Job, document, job_context.BatchContext.Batch.InitialSource, logger));

            // Output file numbers above 1 look back at the state numbered one less, so output 3
            // reads the references left by output 2.
            if (document_output_state.KfiOutputFileNumber > 1)
            {
                // This is a direct cast, so extended properties of any other type throw
                // InvalidCastException.
                var properties = (DocumentExtendedProperties)document.ExtendedProperties;
                int previous_output_number = document_output_state.KfiOutputFileNumber - 1;
                // Single throws unless exactly one earlier state has the previous number.
                var earlier_output_state = properties.OutputStates.Single(s => s.KfiOutputFileNumber == previous_output_number);
                // Built from the earlier result's integration name and references, with null
                // passed where that result or its references are missing.
                var earlier_document_references = new PriraTor.Core.Integrations.IntegrationDocumentReferences(earlier_output_state.OutputResult?.DocumentReferences?.IntegrationName, earlier_output_state.OutputResult?.DocumentReferences);
                // The extra handler is registered only when the earlier output left at least one
                // reference.
                if (earlier_document_references != null && earlier_document_references.Any())
                {
                    placeholder_replacer.RegisterHandler(new IntegrationDocumentReferencePlaceholderHandler(earlier_document_references, logger));
                }
            }

            return placeholder_replacer;
        }
    }
}
