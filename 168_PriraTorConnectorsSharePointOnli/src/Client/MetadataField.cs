/*
 * Name, type and value triple that is read-only from outside; the two-argument constructor sets
 * Type to "Text".
 */
namespace PriraTor.Connectors.SharePointOnline.Client;

public class MetadataField
{
    public MetadataField(string name, string value)
    {
        Name = name;
        Type = "Text";
        Value = value;
    }

    public MetadataField(string name, string type, string value)
    {
        Name = name;
        Type = type;
        Value = value;
    }

    public string Name { get; private set; }

    public string Type { get; private set; }

    public string Value { get; private set; }
}
