/*
 * Routes a batch document by reading text from its first page and matching that text against the
 * route's rules. RouteDocument builds OCR options from the route and recognises the page through
 * GenericOcr, passing imaging and recognition engines that are built through factory delegates. On
 * success it pauses for two seconds while pumping window messages. The recognised text then picks
 * a rule index and an index file path, and a document output manager for that index writes the
 * document to its targets. Failures other than cancellation come back as an unsuccessful result
 * instead of an exception.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Images.Drarivan;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PriraTor.Core.Routing.RouteByMethods
{
    public class RouteByOcr : IRouteByMethod
    {
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public RouteByOcr(DocumentOutputManagerFactory document_output_manager_factory,
            IRouteExceptionHandler exception_handler,
            CancellationToken cancellation_token,
            IMemoryServices memory_services,
            ILogger logger)
        {
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<RouteDocumentResult> RouteDocument(
            BatchDocument document,
            DocumentOutputContext document_output_state,
            RouteContext route_context,
            PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                _logger.LogInformation($"Started Routing using OCR text");

                var route = route_context.Route;
                // Only the first page is read; a document with no pages makes First throw
                // InvalidOperationException, which the general catch turns into an unsuccessful
                // result carrying that message.
                var page = document.Pages.First();

                var ocr_options = OcrOptionsFactory.CreateRoutingOcrOptions(route);
                // The application-wide dialog suppression flag overrides whatever the
                // route-derived options hold.
                ocr_options.SupressDialogs = ApplicationInstance.SuppressDialogs;

                var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(route_context.Route.UseImageCleanupForOcr);

                // Each engine is created by its delegate, and both using blocks dispose their
                // wrapper when this scope ends, whether recognition returns, fails or throws.
                using (var lazy_imagxpress = new LazyDisposable<global::Drarivan.ImagXpressSdk.ImagXpress>(() =>
                {
                    var imagexpress_factory = new ImagXpressFactory(ExternalLicensingProxy.Instance);
                    return imagexpress_factory.Create();
                }))
                using (var lazy_ocr_recognition = new LazyDisposable<ImageOcrRecognition>(() =>
                {
                    return ImageOcrRecognitionFactory.Instance.Create(false, ocr_image_optimiser);
                }))
                {
                    GenericOcr.RecogniseTextResult result = GenericOcr.RecogniseText(page.PageReference,
                            ocr_options,
                            route.ExtractPdfText,
                            PriraTor.Core.Documents.Managers.DocumentOutputManager.OriginalPdfPageOrCurrent(page),
                            Rectangle.Empty,
                            System.Environment.NewLine,
                            lazy_ocr_recognition,
                            lazy_imagxpress,
                            _memoryServices,
                            _logger);

                    if (result.Success)
                    {
                        // The two-second wait blocks this thread but keeps processing queued
                        // window messages through SleepWithEvents.
                        SleepWithEvents(2000);

                        // MatchRule returns the index of the matching rule and also yields an
                        // index file path, which is passed unchanged to the output step.
                        var matched_rule_index = RuleMatcher.MatchRule(route, result.RecognisedText,out var indexFilePath,_logger);

                        // The recognised text travels with the output options as RuleMatchText,
                        // alongside the route's action for unsupported files.
                        var output_options = new OutputDocumentOptions
                        {
                            RuleMatchText = result.RecognisedText,
                            FileAction = route.ImportUnsupportedFileAction
                        };
                        var document_manager = _documentOutputManagerFactory.Create(document, matched_rule_index);
                        var result_output = await document_manager.OutputDocumentToTargets(document_output_state, output_options, indexFilePath, placeholder_replacer, _exceptionHandler);

                        return new RouteDocumentResult { Success = result_output.Success, FailureReason = result_output.ErrorMessage };
                    }

                    // A failed recognition returns without a FailureReason, unlike the exception
                    // path below.
                    return new RouteDocumentResult { Success = false };
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so callers see it as cancellation rather than as a
                // routing failure; the finally block still logs completion.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                // Any other exception is logged in full and reported through the result, with its
                // message prefixed.
                return new RouteDocumentResult { Success = false, FailureReason = $"Routing using OCR text error - {ex.Message}" };
            }
            finally
            {
                _logger.LogInformation($"Finished Routing using OCR text");
            }
        }

        /// <summary>
        /// Waits at least the given number of milliseconds in 50 ms steps, calling
        /// Application.DoEvents after each step; for 2000 that is about 40 passes, and zero or a
        /// negative value returns at once without processing messages.
        /// </summary>
        private static void SleepWithEvents(int milliseconds)
        {
            var current_datetime = DateTime.Now;
            var end_datetime = current_datetime.AddMilliseconds(milliseconds);

            while (DateTime.Now < end_datetime)
            {
                Task.Delay(50).Wait();

                Application.DoEvents();
            }
        }
    }
}
