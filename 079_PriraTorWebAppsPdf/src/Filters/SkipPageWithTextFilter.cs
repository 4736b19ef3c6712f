/*
 * Calls Complete on the page context and logs it when the page already has text content; otherwise
 * it does nothing. It works synchronously and returns an already completed task.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Pdf.Filters;

public class SkipPageWithTextFilter : IPageFilter
{
    private readonly ILogger _logger;

    public SkipPageWithTextFilter(ILogger logger)
    {
        _logger = logger;
    }

    public Task ExecuteAsync(PageFilterContext pageContext)
    {
        // Skip if page already has text content
        if (pageContext.HasTextContent())
        {
            _logger.LogInformation("Page #{PageNumber} has existing text content", pageContext.Number);
            pageContext.Complete();
        }

        return Task.CompletedTask;
    }
}
