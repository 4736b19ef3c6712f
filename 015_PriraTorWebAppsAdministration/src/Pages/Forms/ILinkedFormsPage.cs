/*
 * Describes a forms page reached through one link, exposing both that page and that link.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface ILinkedFormsPage : IFormsPage, IPage
    {
        IFormsPage Page { get; }
        IFormLink Link { get; }
    }
}
