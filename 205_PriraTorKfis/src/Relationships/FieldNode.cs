/*
 * Holds one field's links: the fields it depends on and the fields depending on it, each tagged
 * with combined reference-source flags.
 */
namespace PriraTor.Kfis.Relationships;

public class FieldNode
{
    public Dictionary<int, FieldReferenceSources> DependsOn { get; } = new();

    public Dictionary<int, FieldReferenceSources> DependendOnBy { get; } = new();

    public void AddFieldDependency(int dependency_field, FieldReferenceSources sources)
    {
        if (DependsOn.ContainsKey(dependency_field))
        {
            DependsOn[dependency_field] |= sources;
        }
        else
        {
            DependsOn.Add(dependency_field, sources);    
        }
    }
}
