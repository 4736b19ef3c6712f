/*
 * Maps image fields both ways between the administration field type and the API model for
 * AutoMapper. Each direction copies the alt text, flags, labels and help text, and maps validation
 * and visibility settings through the context mapper. A destination passed in is updated in place,
 * or a new one is created when none is given.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class ImageFieldConverter :
    ITypeConverter<Administration.Fields.ImageField, Models.ImageField>,
    ITypeConverter<Models.ImageField, Administration.Fields.ImageField>
{
    /// <summary>
    /// No image value or source is copied here; besides settings and labels, the alt text is the
    /// only image-specific property that crosses over.
    /// </summary>
    public ImageField Convert(Administration.Fields.ImageField field, ImageField? model, ResolutionContext context)
    {
        model ??= new ImageField();
        model.Id = field.FieldName;
        // Column settings are assigned directly, so both types must share the same settings class.
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.AltText = field.AltText;
        model.Hidden = field.Hidden;
        model.LabelHidden = field.LabelHidden;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;

        return model;
    }

    public Administration.Fields.ImageField Convert(ImageField model, Administration.Fields.ImageField? field,
        ResolutionContext context)
    {
        // Properties not assigned below, including FieldType, keep their existing values on a
        // reused destination.
        field ??= new Administration.Fields.ImageField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        // Alt text is copied unchanged in both directions, so an empty or null value passes
        // through as is.
        field.AltText = model.AltText;
        field.LabelHidden = model.LabelHidden;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;

        return field;
    }
}
