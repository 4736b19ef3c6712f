/*
 * Adapts a stored IAppPage model to IPage by reading each property from the wrapped model on every
 * access, with the icon and colours taken from its optional home-page display. The generic
 * subclass keeps the same object under its concrete type.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    public abstract class LegacyPage : IPage
    {
        public IAppPage Page { get; }

        public LegacyPage(IAppPage page)
        {
            Page = page;
        }

        public string Id => Page.Id;
        public string Name => Page.Name;
        public string Description => Page.Description;
        public bool Enabled => Page.Enabled;
        public bool Hidden => Page.MenuItemHidden;

        /// <summary>
        /// With no HomePageDisplay, Icon and both colours come back null rather than throwing.
        /// </summary>
        public string Icon => Page.HomePageDisplay?.Icon;
        public string PanelColour => Page.HomePageDisplay?.PanelColour;
        public string TextColour => Page.HomePageDisplay?.TextColour;
    }

    public abstract class LegacyPage<T> : LegacyPage
        where T : IAppPage
    {
        public new T Page { get; }

        public LegacyPage(T page) : base(page)
        {
            Page = page;
        }
    }
}
