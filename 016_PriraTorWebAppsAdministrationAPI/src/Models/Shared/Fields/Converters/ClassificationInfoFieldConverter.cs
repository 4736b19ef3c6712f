/*
 * Converts a classification info field between its stored form (the F alias namespace) and the API
 * model, one method per direction, as an AutoMapper type converter. Both methods copy the same
 * display and behaviour properties by hand and rename FieldName to Id and DisplayName to Name.
 * They hand the validation and visibility settings to context.Mapper, so maps for those settings
 * types must be registered in the same mapper configuration.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using FieldTypes = PriraTor.WebApps.Administration.Fields.FieldTypes;
using F = PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

/// <summary>
/// Converter used to map prirator models to shared prirator models
/// </summary>
internal class ClassificationInfoFieldConverter : ITypeConverter<ClassificationInfoField, F.ClassificationInfoField>,
    ITypeConverter<F.ClassificationInfoField, ClassificationInfoField>
{
    public ClassificationInfoField Convert(F.ClassificationInfoField field, ClassificationInfoField model, ResolutionContext context)
    {
        // AutoMapper passes a non-null destination when mapping onto an existing object; reusing
        // it means any of its properties not set below keep their prior values.
        model = model ?? new ClassificationInfoField();
        model.Disabled = field.Disabled;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        // Delegated to the configured mapper rather than assigned, because the stored and API
        // settings are different types.
        model.FieldValidationSettings =
            context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        model.Hidden = field.Hidden;
        model.InputPlaceholder = field.InputPlaceholder;
        model.ReadOnly = field.ReadOnly;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        return model;
    }

    public F.ClassificationInfoField Convert(ClassificationInfoField model, F.ClassificationInfoField field, ResolutionContext context)
    {
        // Same reuse rule as the other method: properties of an existing stored field that are not
        // assigned below are left unchanged.
        field = field ?? new F.ClassificationInfoField();
        field.DisplayName = model.Name;
        // The stored type is set to CLASSIFICATION whatever the existing field held, while the
        // other method never reads FieldType.
        field.FieldType = FieldTypes.CLASSIFICATION;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings = context.Mapper.Map<F.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.CustomCss = model.CustomCss;
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        field.ReadOnly = model.ReadOnly;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        return field;
    }
} 
