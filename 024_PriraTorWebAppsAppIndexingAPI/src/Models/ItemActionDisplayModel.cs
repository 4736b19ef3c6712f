/*
 * How an item action is displayed: its name, icon, variant and an outline flag.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;
using PriraTor.WebApps.App.Indexing.API.Models.Visibility;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemActionDisplayModel
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Variant { get; set; }
        public bool Outline { get; set; }
    }
}
