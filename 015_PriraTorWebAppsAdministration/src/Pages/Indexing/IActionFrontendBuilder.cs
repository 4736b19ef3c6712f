/*
 * Adds front-end dialogs to an action and returns itself, so calls can be chained.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IActionFrontendBuilder
    {
        IActionFrontendBuilder AddDialog(IFrontEnd frontEnd);
    }
}
