/*
 * Converts a payment field between the stored administration field type and the API model, in both
 * directions, as an AutoMapper type converter. Each Convert fills the destination it is given, or
 * a new instance when AutoMapper passes none, and returns it. Two properties change names on the
 * way: FieldName becomes Id and DisplayName becomes Name. Column settings are assigned as the same
 * object. Validation and visibility settings are converted through context.Mapper, so maps for
 * those settings types must be registered in the same configuration.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class PaymentConverter : ITypeConverter<Models.PaymentField, Administration.Fields.PaymentField>,
    ITypeConverter<Administration.Fields.PaymentField, Models.PaymentField>
{
    public Models.PaymentField Convert(Administration.Fields.PaymentField field, Models.PaymentField? model, ResolutionContext context)
    {
        // AutoMapper passes null when it maps to a new object and passes an instance when it maps
        // onto an existing one. In the second case, any property not set below keeps its current
        // value.
        model ??= new Models.PaymentField();

        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.Hidden = field.Hidden;
        model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.LabelHidden = field.LabelHidden;
        model.CustomCss = field.CustomCss;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;

        return model;
    }

    public Administration.Fields.PaymentField Convert(Models.PaymentField model, Administration.Fields.PaymentField field,
        ResolutionContext context)
    {
        field ??= new Administration.Fields.PaymentField();

        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.Hidden = model.Hidden;
        field.FieldVisibilitySettings = context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.LabelHidden = model.LabelHidden;
        field.CustomCss = model.CustomCss;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;

        return field;
    }
}
