/*
 * Checks whether the page already has text and, if it does, logs this and calls Complete on the
 * context; other pages are left unchanged.
 */
using System.Threading.Tasks;
using PriraTor.Ocr.Logging;

namespace PriraTor.Pdf.Filters
{
    public class SkipPageWithTextFilter : IPageFilter
    {
        private readonly ILog _log;

        public SkipPageWithTextFilter(ILog log = null)
        {
            _log = log ?? LogProvider.GetCurrentClassLogger();
        }

        public Task ExecuteAsync(PageFilterContext page_context)
        {
            if (page_context.HasTextContent())
            {
                _log.Info("Page has existing text content");

                page_context.Complete();
            }

            return Task.CompletedTask;
        }
    }
}
