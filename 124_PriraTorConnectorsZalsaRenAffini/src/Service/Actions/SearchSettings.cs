namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

/// <summary>
/// The search action's settings as the search handlers read them (missing from the shipped part).
/// </summary>
internal class SearchSettings
{
    public int MaxResults { get; set; }
}
