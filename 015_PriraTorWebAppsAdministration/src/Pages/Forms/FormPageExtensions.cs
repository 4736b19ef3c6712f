/*
 * Follows each linked page's Page reference until it reaches one that is not linked, and returns
 * that page.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms;

public static class FormPageExtensions
{
    public static IFormsPage GetBasePage(this IFormsPage page)
    {
        while (true)
        {
            if (page is not ILinkedFormsPage linked) return page;
            page = linked.Page;
        }
    }
}
