namespace PriraTor.Documents;

/// <summary>
/// Document Property Key Value Pair
/// </summary>
public class DocumentProperty
{
    /// <summary>
    /// Name of Key.
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// Value for Key.
    /// </summary>
    public required string Value { get; init; }
}
