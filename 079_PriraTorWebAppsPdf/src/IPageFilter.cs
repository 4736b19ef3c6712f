/*
 * Defines one asynchronous processing step that acts on a page through its context.
 */
namespace PriraTor.WebApps.Pdf;

public interface IPageFilter
{
    Task ExecuteAsync(PageFilterContext pageContext);
}
