/*
 * Lists the names a browse view shows by default and the names it restricts itself to.
 */
namespace PriraTor.WebApps.Administration.Fields.Integration
{
    public class BrowseDisplay
    {
        public string[] DefaultShown { get; set; }
        public string[] RestrictShown { get; set; }
    }
}
