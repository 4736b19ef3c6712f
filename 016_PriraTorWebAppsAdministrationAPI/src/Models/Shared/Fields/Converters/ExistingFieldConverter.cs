/*
 * Maps existing-field references between stored and API form in both directions, copying seven
 * properties and renaming FieldName/Id and DisplayName/Name. No FieldType, settings or nested
 * objects are touched. So when AutoMapper passes an existing destination, each of its other
 * properties keeps its prior value.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using F = PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

/// <summary>
/// Converter used to map prirator models to shared prirator models
/// </summary>
public class ExistingFieldConverter : ITypeConverter<ExistingField, F.ExistingField>,
    ITypeConverter<F.ExistingField, ExistingField>
{
    public F.ExistingField Convert(ExistingField source, F.ExistingField destination, ResolutionContext context)
    {
        // With a null destination a new stored field is created, and its FieldType and settings
        // stay at whatever its constructor sets.
        destination = destination ?? new F.ExistingField();
        destination.Disabled = source.Disabled;
        destination.DisplayName = source.Name;
        destination.FieldName = source.Id;
        destination.CustomCss = source.CustomCss;
        destination.LabelHidden = source.LabelHidden;
        destination.InputPlaceholder = source.InputPlaceholder;
        destination.ReadOnly = source.ReadOnly;
        return destination;
    }

    public ExistingField Convert(F.ExistingField source, ExistingField destination, ResolutionContext context)
    {
        destination = destination ?? new ExistingField();
        destination.Name = source.DisplayName;
        destination.Disabled = source.Disabled;
        destination.Id = source.FieldName;
        destination.CustomCss = source.CustomCss;
        destination.LabelHidden = source.LabelHidden;
        destination.InputPlaceholder = source.InputPlaceholder;
        destination.ReadOnly = source.ReadOnly;
        return destination;
    }
}
