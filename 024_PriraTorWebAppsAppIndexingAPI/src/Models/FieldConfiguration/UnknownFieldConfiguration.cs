/*
 * Fallback configuration for fields that are not custom fields, holding only the base Id and Name
 * and a null Metadata.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;

internal class UnknownFieldConfiguration : FieldConfigurationBase
{
    public UnknownFieldConfiguration()
    {
    }

    internal UnknownFieldConfiguration(Field field) : base(field)
    {
    }
}
