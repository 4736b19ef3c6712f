/*
 * Finds a page by its id, and the generic form returns that page already typed as TPage.
 */
namespace PriraTor.WebApps.Administration.Pages
{
    public interface IPageLocator
    {
        IPage GetPage(string id);
    }

    public interface IPageLocator<out TPage> : IPageLocator
        where TPage : IPage
    {
        new TPage GetPage(string id);
    }
}
