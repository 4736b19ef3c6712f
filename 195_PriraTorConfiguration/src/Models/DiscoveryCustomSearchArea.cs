namespace PriraTor.Configuration.Models;

/// <summary>
/// Holds the coordinates of a custom search area. This matches the _Custom option in the UI for processing rules.
/// </summary>
public class DiscoveryCustomSearchArea : IDeepCloneable<DiscoveryCustomSearchArea>
{
    // Required so that it can be deserialised
    public DiscoveryCustomSearchArea()
    {
    }

    /// <summary>
    /// The percentage from the bottom of the page to start and the searching rectangle
    /// </summary>
    public decimal Bottom { get; set; }

    /// <summary>
    /// The percentage from the left of the page to start the searching rectangle
    /// </summary>
    public decimal Left { get; set; }

    /// <summary>
    /// The percentage from the right of the page to start the searching rectangle
    /// </summary>
    public decimal Right { get; set; }

    /// <summary>
    /// The percentage from the top of the page to start the searching rectangle
    /// </summary>
    public decimal Top { get; set; }

    /// <summary>
    /// The shallow copy is sufficient because all four edges are decimals. Nothing here checks that
    /// they lie between 0 and 100, or that Left plus Right and Top plus Bottom leave a non-empty
    /// area.
    /// </summary>
    public DiscoveryCustomSearchArea DeepClone() => (DiscoveryCustomSearchArea)MemberwiseClone();
}
