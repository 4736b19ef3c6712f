/*
 * Maps a field to its configuration: a CustomField gets display settings, and any other field gets
 * an UnknownFieldConfiguration carrying only Id and Name.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;

public class FieldConfigurationFactory : IFieldConfigurationFactory
{
    public FieldConfigurationBase Create(Field field)
    {
        if (field is CustomField customField)
        {
            return new CustomFieldConfiguration(customField);
        }

        return new UnknownFieldConfiguration(field);
    }
}
