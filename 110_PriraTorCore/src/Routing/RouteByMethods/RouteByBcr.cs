/*
 * Routes a batch document by the value of a barcode read from its first page. If that page has no
 * stored barcode results yet, its image is searched once for a batch header barcode and two
 * document barcodes, and the results are stored on the page so later steps reuse them. When the
 * route's first enhancement profile asks for barcode-based rotation, every page is rotated by an
 * angle taken from the first document barcode, and each new render is stored in the batch
 * repository. The first document barcode value, optionally masked, is then matched against the
 * route's rules, and the document is written to the matched rule's targets.
 */
using System.Drawing;
using Drarivan.BarcodeXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Import;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.IO;
using PriraTor.Primitives;
using PriraTor.Core.Routing.Output;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Imaging;

namespace PriraTor.Core.Routing.RouteByMethods;

/// <summary>
/// Routing method that picks an output rule from the first page's document barcode 1 value; it
/// requires the application licence to allow barcode routing.
/// </summary>
public class RouteByBcr : IRouteByMethod
{
    private readonly ApplicationLicense _license;
    private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
    private readonly IRouteExceptionHandler _exceptionHandler;
    private readonly CancellationToken _cancellationToken;
    private readonly ILogger _logger;

    public RouteByBcr(ApplicationLicense license, DocumentOutputManagerFactory document_output_manager_factory, IRouteExceptionHandler exception_handler, CancellationToken cancellation_token, ILogger logger)
    {
        _license = license;
        _documentOutputManagerFactory = document_output_manager_factory;
        _exceptionHandler = exception_handler;
        _cancellationToken = cancellation_token;
        _logger = logger;
    }

    public async Task<RouteDocumentResult> RouteDocument(BatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            _logger.LogInformation("Started Routing using BCR value");

            // The licence is checked before any image work; without it the method warns through
            // the event notifier and returns a failed result instead of throwing.
            if (!_license.LicensedForBcr)
            {
                route_context.EventNotifier.NotifyWarning(new NotificationEvent("Not licensed for barcode routing method", string.Empty));

                return new RouteDocumentResult { Success = false, FailureReason = "Not licensed for barcode routing method" };
            }

            var route = route_context.Route;

            // Recognition runs only when the first page lacks barcode results, so earlier results
            // are reused unchanged; a document with no pages makes First throw, which ends in the
            // general catch below.
            if (document.Pages.First().RecognitionResults?.Barcode == null)
            {
                var page = document.Pages.First();

                using var image_acquirer = new FileImageAcquirer(page.PageReference, _logger);
                // The reader is wrapped lazily, so it is created only when Value is read during
                // recognition and disposed when this scope ends.
                using var lazyReader = new LazyDisposable<BarcodeXpress>(() => BarcodeXpressFactory.Create(_logger));

                var render = image_acquirer.Image;

                // Full image size
                var dimensions = new Rectangle(0, 0, render.Width, render.Height);

                // Search options come from the route and are sized to the whole image;
                // AllBarcodeSearchOptions holds every configured zone, so a single recognition
                // call covers all of them.
                var barcode_search_options = new BatchBarcodeSearchOptionsFromRoute(route_context.Route, _logger).Create(dimensions);

                var barcode_recognition_results = BarcodeRecognition.RecogniseBarcodesOnImageZones(
                    image_acquirer.ImagXpress,
                    render,
                    barcode_search_options.AllBarcodeSearchOptions,
                    lazyReader.Value.reader,
                    _logger
                );

                // The results dictionary is keyed by the search options object; a search that is
                // not configured, or that has no entry, becomes null rather than failing.
                var batch_header_barcode_search_result = barcode_search_options.BatchHeaderBarcodeSearchOptions != null &&
                                                            barcode_recognition_results.TryGetValue(barcode_search_options.BatchHeaderBarcodeSearchOptions, out var batch_header_result)
                    ? batch_header_result
                    : null;

                var document1_barcode_search_result = barcode_search_options.DocumentBarcode1SearchOptions != null &&
                                                            barcode_recognition_results.TryGetValue(barcode_search_options.DocumentBarcode1SearchOptions, out var document_1_result)
                    ? document_1_result
                    : null;

                var document2_barcode_search_result = barcode_search_options.DocumentBarcode2SearchOptions != null &&
                                                            barcode_recognition_results.TryGetValue(barcode_search_options.DocumentBarcode2SearchOptions, out var document_2_result)
                    ? document_2_result
                    : null;

                var results = new PageBarcodeResults
                {
                    BatchHeaderResult = batch_header_barcode_search_result,
                    DocumentResult1 = document1_barcode_search_result,
                    DocumentResult2 = document2_barcode_search_result
                };

                // Any earlier recognition results on the page are replaced by one object holding
                // only the barcode results.
                page.RecognitionResults = new PageRecognitionResults
                {
                    Barcode = results
                };
            }

            // Rotation happens only when the first enhancement profile requests barcode detection;
            // a null or empty profile list skips it.
            if (route.EnhancementProfiles?.FirstOrDefault()?.RotationMethod == RotationMethods.DetectBarcodeValue)
            {
                // The angle comes from the first barcode found by the document barcode 1 search on
                // the first page; if no barcode was found it is 0.
                var rotation = document.Pages.First().RecognitionResults?.Barcode!.DocumentResult1?.BarcodeResults.FirstOrDefault()?.SkewToFixedRotation() ?? 0;

                _logger.LogInformation("Barcode rotation correction angle required = left {Rotation}", rotation);

                // A zero angle skips the work; otherwise the same angle, read once from the first
                // page, is applied to every page.
                if (rotation != 0)
                {
                    var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route_context.Route, ImageXFormat.Tif);

                    foreach (var page in document.Pages)
                    {
                        // Each page gets its own temporary TIFF path for the rotated render.
                        var image_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                        using var image_acquirer = new FileImageAcquirer(page.PageReference, _logger);

                        // Save options are chosen per image from its bit depth, and the rotate
                        // enhancement runs unconditionally.
                        var enhancement_results = EnhancementUtil.EnhanceAndSavePage(
                            image_acquirer,
                            image_path,
                            image => image_save_options.SelectSaveOptions(new BitDepthForSaving(image).Query()),
                            _logger,
                            new ImageEnhancement
                            {
                                Enhancement = new RotateEnhancement(Convert.ToDouble(rotation)),
                                Condition = AlwaysEnhanceCondition.Instance
                            });

                        // Only when at least one enhancement succeeded is the page render replaced
                        // by page 1 of the new file and the enhancements recorded on the page;
                        // otherwise the page keeps its current render.
                        if (enhancement_results.Any(e => e.Outcome == EnhancementOutcome.Success))
                        {
                            route_context.BatchContext.BatchRepository.StoreUpdatedPageRender(
                                route_context.BatchContext.Batch,
                                page,
                                new FilePageReference
                                {
                                    Path = image_path,
                                    PageNumber = 1
                                });

                            page.RegisterAppliedEnhancements(enhancement_results);
                        }
                    }
                }
            }

            // With the mask enabled, the configured start and end columns are applied to the
            // barcode value before matching; otherwise BarcodeValueMask.None is used.
            var barcode_mask = route_context.Route.UseBarcodeMask
                ? new BarcodeValueMask(route_context.Route.BarcodeMaskStartingColumn, route_context.Route.BarcodeMaskEndingColumn)
                : BarcodeValueMask.None;

            // The value is read from the stored results, so recognition is never repeated; no
            // barcode yields an empty string, which still goes through rule matching.
            var barcode_result = document.Pages.First().RecognitionResults?.Barcode!.DocumentResult1?.BarcodeResults?.FirstOrDefault()?.Value ?? string.Empty;

            var masked_value = barcode_mask.ApplyTo(barcode_result);

            // Returns the index of the matched rule and, through the out parameter, an attribute
            // value that is passed on to output.
            var matched_rule_index = RuleMatcher.MatchRule(route, masked_value, out var attribute_value, _logger);

            var output_options = new OutputDocumentOptions
            {
                RuleMatchText = masked_value,
                FileAction = route.ImportUnsupportedFileAction
            };

            // When enabled, the masked barcode value becomes the output file name without
            // extension.
            if (route.UseBarcodeAsFileName)
                output_options.TargetFileNameNoExt = masked_value;

            // The factory builds an output manager for this document and the matched rule, whose
            // targets receive the document.
            var output_document_result = await _documentOutputManagerFactory.Create(document, matched_rule_index).OutputDocumentToTargets(
                document_output_state, output_options, attribute_value, placeholder_replacer, _exceptionHandler);

            return new RouteDocumentResult
            {
                Success = output_document_result.Success,
                FailureReason = output_document_result.ErrorMessage
            };
        }
        catch (OperationCanceledException) { throw; }
        catch (Exception ex)
        {
            // Cancellation is rethrown above so callers can stop the batch; any other error is
            // logged and turned into a failed result carrying its message.
            _logger.LogError("{ex}", ex);

            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = $"Routing using BCR value error - {ex.Message}"
            };
        }
        finally
        {
            // Runs on every path, including the licence failure return and cancellation.
            _logger.LogInformation("Finished Routing using BCR value");
        }
    }
}
