/*
 * Internal AutoMapper type converter that copies a viewer selector field between the API model and
 * the administration field in both directions. Each Convert fills the supplied destination or a
 * new one, copies the properties pair by pair and sends validation and visibility settings through
 * context.Mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using AdminFields = PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

internal class ViewerSelectorFieldConverter : ITypeConverter<ViewerSelectorField, PriraTor.WebApps.Administration.Fields.ViewerSelectorField>,
    ITypeConverter<PriraTor.WebApps.Administration.Fields.ViewerSelectorField, ViewerSelectorField>
{
    /// <summary>
    /// Administration to API: FieldName becomes Id, DisplayName becomes Name and FieldValue becomes
    /// Value, while DefaultValue, ReuseValue, PopulateValueWithTextLayer and SelectWholePage are
    /// copied as they are.
    /// </summary>
    public ViewerSelectorField Convert(PriraTor.WebApps.Administration.Fields.ViewerSelectorField field,
        ViewerSelectorField? model, ResolutionContext context)
    {
        model ??= new ViewerSelectorField();
        model.Disabled = field.Disabled;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<Visibility.FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        model.Hidden = field.Hidden;
        model.InputPlaceholder = field.InputPlaceholder;
        model.ReadOnly = field.ReadOnly;
        model.DefaultValue = field.DefaultValue;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        model.Value = field.FieldValue;
        model.PopulateValueWithTextLayer = field.PopulateValueWithTextLayer;
        model.SelectWholePage = field.SelectWholePage;
        return model;
    }

    /// <summary>
    /// API to administration, mirroring the method above, with one extra step that sets FieldType.
    /// </summary>
    public PriraTor.WebApps.Administration.Fields.ViewerSelectorField Convert(ViewerSelectorField model,
        PriraTor.WebApps.Administration.Fields.ViewerSelectorField? field, ResolutionContext context)
    {
        // Created here when AutoMapper supplies no existing field to map onto.
        field ??= new AdminFields.ViewerSelectorField();
        field.DisplayName = model.Name;
        // FieldType is set to ViewerSelector even when mapping onto an existing field, so the
        // stored type matches this converter; the method above does not read FieldType.
        field.FieldType = AdminFields.FieldTypes.ViewerSelector;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<AdminFields.FieldValidationSettings>(model
            .FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<AdminFields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.CustomCss = model.CustomCss;
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        field.DefaultValue = model.DefaultValue;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        // Value maps back to FieldValue, the one renamed pair besides Id and Name.
        field.FieldValue = model.Value;
        field.ReadOnly = model.ReadOnly;
        field.PopulateValueWithTextLayer = model.PopulateValueWithTextLayer;
        field.SelectWholePage = model.SelectWholePage;

        return field;
    }
}
