/*
 * Routes one batch document by the value of the first barcode in its first page's
 * document-barcode-1 result. It checks the barcode licence, then reuses barcode results already
 * stored on the first page or recognises barcodes on the whole first-page image and stores them on
 * that page. When the route's first enhancement profile uses barcode rotation, it rotates every
 * page by the angle taken from that barcode. The barcode value is then masked, matched to a route
 * rule and handed to an output manager built for that rule. Cancellation reaches the caller, and
 * any other exception becomes a failed result.
 */
using Drarivan.BarcodeXpressSdk;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Import;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing.Managers
{
    public class RouteByBcrManager
    {
        private readonly ApplicationLicense _license;
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly CancellationToken _cancellationToken;
        private readonly ILogger _logger;

        public RouteByBcrManager(ApplicationLicense license, DocumentOutputManagerFactory document_output_manager_factory, IRouteExceptionHandler exception_handler,
            CancellationToken cancellation_token, ILogger logger)
        {
            _license = license;
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
            _cancellationToken = cancellation_token;
            _logger = logger;
        }

        /// <summary>
        /// Returns a failed result rather than throwing for licence problems and ordinary errors,
        /// so the caller can carry on with other documents.
        /// </summary>
        public async Task<RouteDocumentResult> Execute(BatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                _logger.LogInformation("Started Routing using BCR value");

                // The licence is checked before any image is loaded or read, so an unlicensed
                // route costs no recognition work.
                if (!_license.LicensedForBcr)
                {
                    route_context.EventNotifier.NotifyWarning(new NotificationEvent("Not licensed for barcode routing method", string.Empty));
                    return new RouteDocumentResult() { Success = false, FailureReason = "Not licensed for barcode routing method" };
                }

                var route = route_context.Route;

                // First() throws when the document has no pages, and the catch below turns that
                // into a failed result.
                var barcode_result = document.Pages.First().RecognitionResults?.Barcode;

                // Recognition and rotation both happen only in this branch, so a document whose
                // first page already holds barcode results is neither scanned again nor rotated
                // here.
                if (barcode_result == null)
                {
                    var first_page = document.Pages.First();

                    using (var image_acquirer = new FileImageAcquirer(first_page.PageReference, _logger))
                    {
                        using (var barcode_xpress = new LazyDisposable<BarcodeXpress>(() => BarcodeXpressFactory.Create(_logger)))
                        {
                            var image = image_acquirer.Image;

                            // The search zones built from the route are sized against this
                            // rectangle, which spans the whole first-page image.
                            var full_rect = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);

                            var barcode_searches = new Import.BatchBarcodeSearchOptionsFromRoute(route_context.Route, _logger).Create(full_rect);

                            var barcode_search_results = BarcodeRecognition.RecogniseBarcodesOnImageZones(
                                image_acquirer.ImagXpress, image, barcode_searches.AllBarcodeSearchOptions, barcode_xpress.Value.reader, _logger
                            );
                            // Each slot stays null when the route defines no search for it or the
                            // search produced no entry, so later reads of DocumentResult1 must
                            // tolerate null.
                            barcode_result = new PageBarcodeResults()
                            {
                                BatchHeaderResult = barcode_searches.BatchHeaderBarcodeSearchOptions != null && barcode_search_results.TryGetValue(barcode_searches.BatchHeaderBarcodeSearchOptions, out var batchHeaderResult) ? batchHeaderResult : null,
                                DocumentResult1 = barcode_searches.DocumentBarcode1SearchOptions != null && barcode_search_results.TryGetValue(barcode_searches.DocumentBarcode1SearchOptions, out var doc1) ? doc1 : null,
                                DocumentResult2 = barcode_searches.DocumentBarcode2SearchOptions != null && barcode_search_results.TryGetValue(barcode_searches.DocumentBarcode2SearchOptions, out var doc2) ? doc2 : null
                            };
                            // Caching the results on the page spares later steps a second scan; it
                            // replaces the page's RecognitionResults with a new object that
                            // carries only the barcode result.
                            first_page.RecognitionResults = new PageRecognitionResults()
                            {
                                Barcode = barcode_result
                            };
                        }
                    }

                    // Only the first enhancement profile is consulted, and a route with no
                    // profiles skips rotation.
                    if (route.EnhancementProfiles?.FirstOrDefault()?.RotationMethod == RotationMethods.Barcode)
                    {
                        // With no document barcode the angle falls back to 0, which skips the
                        // rotation below.
                        var rotation_angle_required = barcode_result.DocumentResult1?.BarcodeResults?.FirstOrDefault()?.SkewToFixedRotation() ?? 0;
                        _logger.LogInformation("Barcode rotation correction angle required = left {Rotation}", rotation_angle_required);

                        if (rotation_angle_required != 0)
                        {
                            // rotate image
                            // assume TIFF file
                            var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route_context.Route, ImageXFormat.Tiff);

                            // Every page is turned by the same angle, measured on the first page
                            // only.
                            foreach (var page in document.Pages)
                            {
                                // Each page is written to its own temporary TIFF, which later
                                // becomes that page's render.
                                var temp_file_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                                using (var image_acquirer = new FileImageAcquirer(page.PageReference, _logger))
                                {
                                    var apply_enhancements_results = EnhancementUtil.EnhanceAndSavePage(image_acquirer, temp_file_path,
                                        image => image_save_options.SelectSaveOptions(new BitDepthForSaving(image).Query()), _logger,
                                    new ImageEnhancement()
                                    {
                                        Enhancement = new RotateEnhancement(Convert.ToDouble(rotation_angle_required)),
                                        Condition = AlwaysEnhanceCondition.Instance
                                    });
                                    // If no enhancement succeeded, the page keeps its previous
                                    // render and the temporary file is left unregistered.
                                    // PageNumber is 1 because each temporary file holds one page.
                                    if (apply_enhancements_results.Any(e => e.Outcome == EnhancementOutcome.Success))
                                    {
                                        // enhancements have been applied, so store the update in the batch manager to replace the previous image rendering
                                        route_context.BatchContext.BatchManager.StoreUpdatedPageRender(route_context.BatchContext.Batch, page,
                                            new PriraTor.Documents.Abstractions.FilePageReference()
                                            {
                                                Path = temp_file_path,
                                                PageNumber = 1
                                            });

                                        page.RegisterAppliedEnhancements(apply_enhancements_results);
                                    }
                                }
                            }
                        }
                    }
                }

                // Apply any BCR mask to the first barcode
                IBarcodeValueMask barcode_value_mask = route_context.Route.UseBarcodeMask ?
                    new BarcodeValueMask(route_context.Route.BarcodeMaskStartingColumn, route_context.Route.BarcodeMaskEndingColumn) : BarcodeValueMask.None;
                // A missing barcode passes null into the mask, and the masked text is what the
                // rule matcher and the file name below both use.
                string barcode = barcode_value_mask.ApplyTo(barcode_result.DocumentResult1?.BarcodeResults?.FirstOrDefault()?.Value);

                // The matched rule index selects the output manager, and rule_variables carries
                // values captured by the match on to output.
                var rule_index = RuleMatcher.MatchRule(route, barcode, out var rule_variables, _logger);

                var document_output_options = new OutputDocumentOptions();
                document_output_options.RuleMatchText = barcode;
                document_output_options.FileAction = route.ImportUnsupportedFileAction;

                // The masked barcode becomes the output file name without extension, so an empty
                // or null barcode leaves nothing usable for the name.
                if (route.UseBarcodeAsFileName)
                    document_output_options.TargetFileNameNoExt = barcode;

                var result = await _documentOutputManagerFactory.Create(document, rule_index)
                    .OutputDocumentToTargets(document_output_state, document_output_options, rule_variables, placeholder_replacer, _exceptionHandler);

                return new RouteDocumentResult() { Success = result.Success, FailureReason = result.ErrorMessage };
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so it is not reported as an ordinary routing failure.
                throw;
            }
            catch (Exception ex)
            {
                // The exception message goes into FailureReason, and the full exception text goes
                // only to the log.
                _logger.LogError(ex, ex.ToString());
                return new RouteDocumentResult() { Success = false, FailureReason = "Routing using BCR value error - " + ex.Message };
            }
            finally
            {
                // Runs on every exit path, including the licence return and cancellation.
                _logger.LogInformation("Finished Routing using BCR value");
            }
        }
    }
}
