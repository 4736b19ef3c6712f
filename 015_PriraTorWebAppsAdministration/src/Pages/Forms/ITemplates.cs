/*
 * Holds the templates path of a forms page.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface ITemplates
    {
        string Path { get; }
    }
}
