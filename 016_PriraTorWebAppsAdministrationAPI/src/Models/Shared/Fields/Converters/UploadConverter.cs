/*
 * AutoMapper type converter that copies an upload field between the API model and the
 * administration field type in both directions. Each Convert fills the destination AutoMapper
 * supplies, or a new one when none is given, copies the scalar properties one by one, and hands
 * the validation and visibility settings to context.Mapper. Maps for those settings types must
 * therefore be registered in the same mapper configuration.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using AdminFields = PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class
    UploadConverter : ITypeConverter<UploadField, PriraTor.WebApps.Administration.Fields.UploadField>,
    ITypeConverter<PriraTor.WebApps.Administration.Fields.UploadField, UploadField>
{
    /// <summary>
    /// Administration field to API model: FieldName becomes Id, DisplayName becomes Name,
    /// AllowedFileTypes becomes AllowedTypes and MaxFileSize becomes MaximumSize; other properties
    /// keep their names.
    /// </summary>
    public UploadField Convert(PriraTor.WebApps.Administration.Fields.UploadField field,
        UploadField? model, ResolutionContext context)
    {
        model ??= new UploadField();

        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        // Nested settings go through the mapper running this conversion, using whatever map is
        // configured for them.
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<Visibility.FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        model.AllowedTypes = field.AllowedFileTypes;
        model.MaximumSize = field.MaxFileSize;
        model.Multiple = field.Multiple;
        model.HelpText = field.HelpText;
        model.SubHeader = field.SubHeader;
        model.HelpBubble = field.HelpBubble;
        model.ReadOnly = field.ReadOnly;
        model.ShowViewer = field.ShowViewer;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        return model;
    }

    /// <summary>
    /// Reverse of the method above, with the same name pairs swapped; a property added to either
    /// class must be added to both methods to survive a round trip.
    /// </summary>
    public PriraTor.WebApps.Administration.Fields.UploadField Convert(UploadField model,
        PriraTor.WebApps.Administration.Fields.UploadField? field, ResolutionContext context)
    {
        field ??= new PriraTor.WebApps.Administration.Fields.UploadField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<AdminFields.FieldValidationSettings>(model
            .FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<AdminFields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.AllowedFileTypes = model.AllowedTypes;
        field.MaxFileSize = model.MaximumSize;
        field.Multiple = model.Multiple;
        field.HelpText = model.HelpText;
        field.SubHeader = model.SubHeader;
        field.HelpBubble = model.HelpBubble;
        field.ReadOnly = model.ReadOnly;
        field.CustomCss = model.CustomCss;
        field.LabelHidden = model.LabelHidden;
        field.ShowViewer = model.ShowViewer;
        return field;
    }
}
