/*
 * Converts a time field between the administration field type and the API model, in both
 * directions, for AutoMapper. Reading copies the stored value, format flags and display settings
 * onto the model. Writing copies them back and stamps the time field type on the result. The value
 * passes through unchanged in both directions, with no parsing or reformatting by Is24HourFormat
 * or ShowSeconds. Validation and visibility settings are converted through context.Mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

/// <summary>
/// Declared internal, so it can only be registered from within the same assembly.
/// </summary>
internal class TimeFieldConverter : ITypeConverter<Models.TimeField, Administration.Fields.TimeField>,
    ITypeConverter<Administration.Fields.TimeField, Models.TimeField>
{
    public Models.TimeField Convert(Administration.Fields.TimeField field, Models.TimeField? model,
        ResolutionContext context)
    {
        model ??= new Models.TimeField();

        model.Disabled = field.Disabled;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        model.Hidden = field.Hidden;
        model.InputPlaceholder = field.InputPlaceholder;
        // FieldValue is copied unchanged into Value, and neither Is24HourFormat nor ShowSeconds
        // affects it in this converter.
        model.Value = field.FieldValue;
        model.ReadOnly = field.ReadOnly;
        model.Is24HourFormat = field.Is24HourFormat;
        model.ShowSeconds = field.ShowSeconds;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;

        return model;
    }

    public Administration.Fields.TimeField Convert(Models.TimeField model, Administration.Fields.TimeField? field,
        ResolutionContext context)
    {
        field ??= new Administration.Fields.TimeField();

        field.DisplayName = model.Name;
        // The time field type is written even onto an existing destination, so whatever type that
        // destination held before is replaced and every field produced here is typed as a time
        // field.
        field.FieldType = Administration.Fields.FieldTypes.Time;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.CustomCss = model.CustomCss;
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        field.FieldValue = model.Value;
        field.ReadOnly = model.ReadOnly;
        field.Is24HourFormat = model.Is24HourFormat;
        field.ShowSeconds = model.ShowSeconds;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;

        return field;
    }
}
