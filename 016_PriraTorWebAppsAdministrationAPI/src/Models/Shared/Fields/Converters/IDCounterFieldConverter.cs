/*
 * Maps ID-counter fields both ways between the administration field type and the API model for
 * AutoMapper. Each direction copies the counter name, the current value and the display settings.
 * Validation and visibility settings go through the context mapper. A destination passed in by
 * AutoMapper is updated in place, and a new one is created only when none is given.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class IDCounterFieldConverter :
    ITypeConverter<Administration.Fields.IDCounterField, Models.IDCounterField>,
    ITypeConverter<Models.IDCounterField, Administration.Fields.IDCounterField>
{
    public IDCounterField Convert(Administration.Fields.IDCounterField field, IDCounterField? model,
        ResolutionContext context)
    {
        model ??= new IDCounterField();
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        // The counter name and its current value are carried as separate properties; the field's
        // FieldValue is exposed on the model as Value.
        model.IDCounterName = field.IDCounterName;
        model.Value = field.FieldValue;
        model.LabelHidden = field.LabelHidden;
        model.Hidden = field.Hidden;
        model.CustomCss = field.CustomCss;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        return model;
    }

    /// <summary>
    /// In this direction FieldType is left as it is; a newly created field keeps whatever its
    /// constructor sets.
    /// </summary>
    public Administration.Fields.IDCounterField Convert(IDCounterField model, Administration.Fields.IDCounterField? field,
        ResolutionContext context)
    {
        field ??= new Administration.Fields.IDCounterField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.IDCounterName = model.IDCounterName;
        // The model's Value is written straight back to FieldValue without conversion, so a client
        // that sends a value changes the stored counter value.
        field.FieldValue = model.Value;
        field.LabelHidden = model.LabelHidden;
        field.CustomCss = model.CustomCss;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        return field;
    }
}
