/*
 * Maps a grid-selection field both ways between the administration field type and its API model,
 * as a pair of AutoMapper type converters. Each direction copies labels, flags, help text and the
 * selected value property by property. Validation and visibility settings are handed to the mapper
 * from the resolution context, so their own registered mappings convert them. When AutoMapper
 * supplies no destination, a new object is built; otherwise the given one is filled in place.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

internal class GridSelectionFieldConverter :
    ITypeConverter<Models.GridSelectionField, Administration.Fields.GridSelectionField>,
    ITypeConverter<Administration.Fields.GridSelectionField, Models.GridSelectionField>
{
    /// <summary>
    /// The internal FieldName becomes the model's Id and DisplayName becomes Name, so clients see
    /// the field name as its identifier; FieldValue is exposed as Value.
    /// </summary>
    public GridSelectionField Convert(Administration.Fields.GridSelectionField field,
        GridSelectionField? model,
        ResolutionContext context)
    {
        // When AutoMapper maps onto an existing model, any property not assigned below keeps
        // whatever that object already held.
        model ??= new GridSelectionField();
        model.Disabled = field.Disabled;
        model.Id = field.FieldName;
        // Column settings are assigned as is, with no mapper call, so both sides must declare the
        // same settings type.
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        model.Hidden = field.Hidden;
        model.InputPlaceholder = field.InputPlaceholder;
        model.ReadOnly = field.ReadOnly;
        model.DefaultValue = field.DefaultValue;
        model.ShowSelectAllHeader = field.ShowSelectAllHeader;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        model.Value = field.FieldValue;

        return model;
    }

    public Administration.Fields.GridSelectionField Convert(GridSelectionField model,
        Administration.Fields.GridSelectionField? field, ResolutionContext context)
    {
        // The same rule holds here: a supplied destination field is overwritten only in the
        // properties set below.
        field ??= new Administration.Fields.GridSelectionField();
        field.DisplayName = model.Name;
        // No model property feeds FieldType; it is fixed to the grid-selection type, replacing any
        // other type on a reused destination.
        field.FieldType = Administration.Fields.FieldTypes.GridSelectionField;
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
        field.ReadOnly = model.ReadOnly;
        field.DefaultValue = model.DefaultValue;
        field.ShowSelectAllHeader = model.ShowSelectAllHeader;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        field.FieldValue = model.Value;

        return field;
    }
}
