/*
 * Contract for building a FieldConfigurationBase from an administration Field.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;

public interface IFieldConfigurationFactory
{
    FieldConfigurationBase Create(Field field);
}
