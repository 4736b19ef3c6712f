/*
 * Applies a rule's automatic word redactions to a document's output pages and records the outcome
 * on each page. It checks the licence, wraps the pages as redaction sources and runs
 * SearchAndRedactUtil with the route's OCR settings. Each page's result is then attached to its
 * page, and completed redactions are stored as updated page renders in the batch repository.
 * Licence failure, cancellation and redaction failure are reported through ErrorMessage rather
 * than thrown.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Documents.Abstractions;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Output;

public class PageRedactor
{
    private readonly IPatternRedactionResultFilterFactory _patternRedactionResultFilterFactory;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public PageRedactor(IPatternRedactionResultFilterFactory pattern_redaction_result_filter_factory, IMemoryServices memory_services, ILogger logger)
    {
        _patternRedactionResultFilterFactory = pattern_redaction_result_filter_factory;
        _memoryServices = memory_services;
        _logger = logger;
    }

    public RedactPagesResult RedactPages(AppContext app_context, RouteConfiguration route, RouteRuleConfiguration rule, IReadOnlyList<DocumentPage> output_pages, BatchContext batch_context, IItemProgressFactory item_progress_factory)
    {
        if (!app_context.License.LicensedForComplianceSearch)
        {
            _logger.LogWarning("This workstation is not licensed to run compliance search");
            return new RedactPagesResult {ErrorMessage = "This workstation is not licensed to run compliance search"};
        }

        // PageIndex is the zero-based position in output_pages.
        var source_pages = output_pages.Select((p, i) => new RedactionSourcePage {PageIndex = i, DocumentPage = p}).ToList();
        var target_image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route, Drarivan.ImagXpressSdk.ImageXFormat.Bmp);

        // The searched words come from the rule's OutputRedactWordSearches. The OCR language and
        // the PDF text extraction mode come from the route.
        var redact_words_options = new AutoRedactWordsOptions
        {
            BrandAnnotations = true,
            AllowBrandingInColour = true,
            ExtractPdfTextMode = route.ExtractPdfText,
            ForceOpaqueBackground = true,
            RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(route.OcrLanguage),
            RedactionSearches = rule.OutputRedactWordSearches.ToArray()
        };
        var image_optimiser = OcrImageOptimiserFactory.Instance.Create(route.UseImageCleanupForOcr);

        var redact_words_result = SearchAndRedactUtil.ApplyAutomaticRedactions(source_pages, redact_words_options, target_image_save_options, item_progress_factory, _patternRedactionResultFilterFactory, image_optimiser, _memoryServices, _logger);
        // Cancellation is checked before success, so it returns its own message instead of the
        // generic error.
        if (redact_words_result.UserCancelled) return new RedactPagesResult {ErrorMessage = "User cancelled operation"};
        if (!redact_words_result.Succeeded) return new RedactPagesResult {ErrorMessage = redact_words_result.ErrorMessage};

        foreach (var page_result in redact_words_result.Pages)
        {
            // PageNumber is one-based, so page 1 maps to output_pages[0].
            var document_page = output_pages[page_result.PageNumber - 1];

            // RecognitionResults is created on demand, so a page that was never recognised can
            // still hold the redaction result.
            if (document_page.RecognitionResults == null) document_page.RecognitionResults = new PageRecognitionResults();
            document_page.RecognitionResults.OutputRedactionResult = page_result;

            // Only Completed pages replace the stored render. Other outcomes are recorded but
            // leave the render unchanged.
            if (page_result.Outcome == RedactWordsOutcome.Completed)
            {
                // The redacted image is referenced as page 1 of its own saved file.
                batch_context.BatchRepository.StoreUpdatedPageRender(batch_context.Batch, document_page, new FilePageReference(1, page_result.SavePath));
            }
        }

        // Success is reported even when some pages did not complete.
        return new RedactPagesResult {Success = true};
    }

}
