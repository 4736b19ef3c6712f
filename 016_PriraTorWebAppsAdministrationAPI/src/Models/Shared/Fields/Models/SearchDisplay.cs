/*
 * Search display settings: shown and restricted name lists, flags for empty search, search on open
 * and auto-selecting a single result, and default constraints.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class SearchDisplay
{
    public string[] DefaultShown { get; set; }
    public string[] RestrictShown { get; set; }
    public bool EmptySearch     { get; set; }

    public bool TriggerOnOpen { get; set; }
    public bool AutoSelectSingle { get; set; }

    /// <summary>
    /// Initialized to a disabled set with an empty constraint array, so a new instance can be
    /// walked without null checks.
    /// </summary>
    public DefaultConstraints DefaultConstraints { get; set; } = new DefaultConstraints();
}
