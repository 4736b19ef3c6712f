/*
 * Holds two string lists for a browse display, a default set and a restricted set, and both start
 * null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class BrowseDisplay
{
    public string[] DefaultShown { get; set; }
    public string[] RestrictShown { get; set; }
}
