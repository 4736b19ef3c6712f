/*
 * Copies an application page's name, id and enabled flag into a flat model, and stores its page
 * type as the enum member's name; the empty constructor leaves every property unset.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.API.Models.Authentication;

public class GroupPageModel
{
    public string Name { get; set; }
    public string Identifier { get; set; }
    
    public string Type { get; set; }
    
    public bool Enabled { get; set; }

    public GroupPageModel(IAppPage appPage)
    {
        Name = appPage.Name;
        Identifier = appPage.Id;
        // Enum.GetName returns null for a value with no named PageType member, so Type can end up
        // null.
        Type = Enum.GetName(typeof(PageType), appPage.PageType);
        Enabled = appPage.Enabled;
    }

    public GroupPageModel()
    {
    }
}
