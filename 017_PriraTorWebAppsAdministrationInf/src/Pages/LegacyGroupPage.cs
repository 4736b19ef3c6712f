/*
 * Pairs a group entry id with an optional page, which stays null when the constructor gets none.
 */
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    public class LegacyGroupPage : IGroupPage
    {
        public LegacyGroupPage(string id, IPage page = null)
        {
            Id = id;
            Page = page;
        }

        public string Id { get; }
        public IPage Page { get; }
    }
}
