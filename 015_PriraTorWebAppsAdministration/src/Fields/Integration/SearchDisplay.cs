/*
 * Controls a search view: the names it shows and restricts to, its default constraints, and flags
 * for empty searches, searching when the view opens, and choosing a single result automatically.
 */
namespace PriraTor.WebApps.Administration.Fields.Integration
{
    public class SearchDisplay
    {
        public string[] DefaultShown { get; set; }
        public string[] RestrictShown { get; set; }
        public DefaultConstraints DefaultConstraints { get; set; }

        public bool EmptySearch { get; set; } = false;
        public bool TriggerOnOpen { get; set; }
        public bool AutoSelectSingle { get; set; }
    }
}
