/*
 * Describes a generator defined by the HTML content it holds.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms.Generator
{
    public interface IPdfHtmlGenerator : IGenerator
    {
        string HtmlContent { get; }
    }
}
