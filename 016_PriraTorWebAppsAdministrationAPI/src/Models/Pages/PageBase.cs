/*
 * Common page data; HomePageDisplay starts as a new empty object, so it is not null unless set so.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Pages
{
    public class PageBase
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Description { get; set; }
        public bool MenuItemHidden { get; set; }
        public HomePageDisplayModel HomePageDisplay { get; set; } = new();
    }
}
