/*
 * Routes a batch document by OCR text from its first page: it recognises the text, picks a routing
 * rule by matching that text, and outputs the document to that rule's targets. Recognition gets
 * ImagXpress and OCR engine objects wrapped in LazyDisposable, and both live only for the using
 * block around recognition and output. Failures become an unsuccessful RouteDocumentResult, while
 * cancellation propagates to the caller.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Images.Drarivan;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing.Managers
{
    public class RouteByOcrManager
    {
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public RouteByOcrManager(DocumentOutputManagerFactory document_output_manager_factory, IRouteExceptionHandler exception_handler, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
        {
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<RouteDocumentResult> Execute(Core.Documents.BatchDocument document, DocumentOutputContext document_output_state, 
            RouteContext route_context,
            PlaceholderReplacer placeholder_replacer
            )
        {
            try
            {
                _logger.LogInformation("Started Routing using OCR text");

                var route = route_context.Route;

                // First throws on a document with no pages; the general catch then turns that into
                // a failed result with the exception message.
                var page = document.Pages.First();

                var ocr_options = OcrOptionsFactory.CreateRoutingOcrOptions(route);
                // Copies the global dialog-suppression setting onto the options built from the
                // route.
                ocr_options.SupressDialogs = ApplicationInstance.SuppressDialogs;

                // The route setting decides whether image cleanup applies to OCR.
                var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(route_context.Route.UseImageCleanupForOcr);

                // The engines are passed as factory lambdas inside LazyDisposable wrappers; both
                // wrappers are disposed when this using block exits, after output has finished.
                using (var lazy_imagxpress = new LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress>(() =>
                {
                    return new ImagXpressFactory((IImagXpressLicensing) ExternalLicensingProxy.Instance).Create();
                }))
                using (var lazy_ocr_recognition = new LazyDisposable<ImageOcrRecognition>(() => ImageOcrRecognitionFactory.Instance.Create(false, ocr_image_optimiser)))
                {
                    // Besides the page reference, recognition gets the route's PDF text-extraction
                    // flag, the original PDF page or current page, an empty rectangle and the
                    // platform newline.
                    var ocr_result = GenericOcr.RecogniseText(page
                        .PageReference, ocr_options, route.ExtractPdfText,
                        Core.Documents.Managers.DocumentOutputManager.OriginalPdfPageOrCurrent(page), Rectangle.Empty, System.Environment.NewLine,
                        lazy_ocr_recognition,
                        lazy_imagxpress,
                        _memoryServices,
                        _logger);

                    // When OCR document images we get a MemoryStoreDisposed exception. Not sure why - related to withMemOut
                    // option in SDK and maybe the PriraTorList. So we added a wait here to make the problem go away (hopefully).
                    if (ocr_result.Success)
                    {
                        // Blocks this thread for about two seconds while still pumping window
                        // messages.
                        SleepWithEvents(2000);

                        // The matched rule index selects the output targets, and the matched value
                        // goes to the output step along with the recognised text.
                        var matched_rule_index = RuleMatcher.MatchRule(route, ocr_result.RecognisedText, out var rule_match_value, _logger);

                        var options = new OutputDocumentOptions
                        {
                            RuleMatchText = ocr_result.RecognisedText,
                            FileAction = route.ImportUnsupportedFileAction
                        };
                        var output_document_result = await _documentOutputManagerFactory
                            .Create(document, matched_rule_index)
                            .OutputDocumentToTargets(document_output_state, options, rule_match_value, placeholder_replacer, _exceptionHandler);

                        return new RouteDocumentResult
                        {
                            Success = output_document_result.Success,
                            FailureReason = output_document_result.ErrorMessage
                        };
                    }
                    else
                    {
                        // An unsuccessful recognition gives a failure with no FailureReason set.
                        return new RouteDocumentResult
                        {
                            Success = false,
                        };
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown rather than reported as a routing failure.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                var reason = $@"Routing using OCR text error - {ex.Message}";
                return new RouteDocumentResult
                {
                    Success = false,
                    FailureReason = reason
                };
            }
            finally
            {
                // Runs on every exit, including the rethrown cancellation.
                _logger.LogInformation("Finished Routing using OCR text");
            }
        }

        /// <summary>
        /// Waits by wall-clock time in 50 ms slices, calling DoEvents after each; for 2000 ms that
        /// is roughly 40 passes, and the final slice can overshoot the exit time by up to about 50
        /// ms.
        /// </summary>
        private static void SleepWithEvents(int milliseconds)
        {
            var exit_time = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < exit_time)
            {
                Task.Delay(50).Wait();
                System.Windows.Forms.Application.DoEvents();
            }
        }
    }
}
