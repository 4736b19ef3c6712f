/*
 * Maps zero-based field positions to their dependency nodes for one KFI.
 */
namespace PriraTor.Kfis.Relationships;

public class DependencyGraph
{
    public Dictionary<int, FieldNode> Fields { get; } = new();
}
