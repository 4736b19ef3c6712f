namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.Fields;

/// <summary>
/// Converts <typeparamref name="TField" /> to <typeparamref name="TModel" /> and vice versa
/// </summary>
/// <typeparam name="TModel"></typeparam>
public interface IFieldConverter<TField, TModel>
    where TField : Administration.Fields.Field
    where TModel : Models.Field
{
    /// <summary>
    /// The inverse of FromModel. It builds the API model from the stored field.
    /// </summary>
    TModel ToModel(TField field);

    TField FromModel(TModel model);
}
