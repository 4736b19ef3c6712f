/*
 * Optional icon, panel colour and text colour for a page's home display.
 */
#nullable enable
namespace PriraTor.WebApps.Administration.API.Models.Pages
{
    public class HomePageDisplayModel
    {
        public string? Icon { get; set; }
        public string? PanelColour { get; set; }
        public string? TextColour { get; set; }
    }
}
