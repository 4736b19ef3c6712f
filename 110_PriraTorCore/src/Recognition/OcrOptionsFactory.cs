/*
 * Builds OCR option sets from configuration; each starts from PriraTorOcrOptions.Default() and
 * records its source in CreatedFrom as "Job." or "Route." plus the configured name.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Recognition.Text;

namespace PriraTor.Core.Recognition
{
    public static class OcrOptionsFactory
    {
        /// <summary>
        /// Job options copy the job's questionable-word and questionable-page, page-range,
        /// page-size, confidence, performance, zoning, language and text-correction settings
        /// straight across.
        /// </summary>
        public static PriraTorOcrOptions CreateJobOcrOptions(JobConfiguration job)
        {
            var options = PriraTorOcrOptions.Default();

            options.CreatedFrom = $"Job.{job.Name}";
            options.DiscardQuestionableWords = job.DiscardQuestionableWords;
            options.DiscardQuestionablePages = job.DiscardQuestionablePages;
            options.QuestionablePagePercentage = job.QuestionablePagePercentage;
            options.StartPage = job.OcrStartPage;
            options.EndPage = job.OcrEndPage;
            options.OcrPageSizeLessThan = job.OcrPageSizeLessThan;
            options.ConfidenceThreshold = job.OcrConfidenceThreshold;
            options.Performance = job.OcrPerformance;
            options.AutoZone = job.AutoZone;
            options.Language = job.OcrLanguage;
            options.CorrectText = job.CorrectPdfOcrText;

            return options;
        }

        /// <summary>
        /// Rule options start from the route's options and then overwrite the page-size limit and
        /// page range, so these rule values take precedence over the route's.
        /// </summary>
        internal static PriraTorOcrOptions CreateRouteRuleOcrOptions(RouteConfiguration route, RouteRuleConfiguration rule)
        {
            var options = CreateRoutingOcrOptions(route);

            options.OcrPageSizeLessThan = rule.OcrPageSizeLessThan;
            options.StartPage = rule.OcrStartPage;
            options.EndPage = rule.OcrEndPage;

            return options;
        }

        /// <summary>
        /// Routing options force SupressDialogs and AutoZone on and text correction off whatever
        /// the route says, and copy only the remaining route settings.
        /// </summary>
        internal static PriraTorOcrOptions CreateRoutingOcrOptions(RouteConfiguration route)
        {
            var options = PriraTorOcrOptions.Default();

            options.CreatedFrom = $"Route.{route.Name}";
            options.Performance = route.OcrPerformance;
            options.Language = route.OcrLanguage;
            options.SupressDialogs = true;
            options.AutoZone = true;
            options.CorrectText = false;
            options.DiscardQuestionableWords = route.DiscardQuestionableWords;
            options.DiscardQuestionablePages = route.DiscardQuestionablePages;
            options.QuestionablePagePercentage = route.QuestionablePagePercentage;
            options.ConfidenceThreshold = route.OcrConfidenceThreshold;

            return options;
        }
    }
}
