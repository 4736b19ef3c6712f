/*
 * One selectable option whose submitted value falls back to its name when omitted.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

public class SelectionValue
{
    public SelectionValue(string name, string value = null)
    {
        Name = name;
        Value = value ?? name;
    }

    public string Name { get; set; }

    public string Value { get; set; }
}
