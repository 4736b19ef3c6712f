/*
 * Holds one field name, set once by the constructor and read-only afterwards.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Fields;

public class AvailableFieldModel
{
    public AvailableFieldModel(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
