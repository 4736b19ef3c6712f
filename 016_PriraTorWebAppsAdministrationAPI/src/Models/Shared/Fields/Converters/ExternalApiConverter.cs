/*
 * Converts fields backed by an external API between stored and API form, one AutoMapper converter
 * method per direction. Shared properties are copied by hand with FieldName/Id and
 * DisplayName/Name renamed, while validation and visibility settings go through context.Mapper.
 * The external API configuration is rebuilt into a new object of the other side's type from
 * CapabilityId, InstanceId and Settings.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using FieldTypes = PriraTor.WebApps.Administration.Fields.FieldTypes;
using E = PriraTor.WebApps.Administration.ExternalApi;
using F = PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

/// <summary>
/// Converter used to map prirator models to shared prirator models
/// </summary>
internal class ExternalApiConverter : ITypeConverter<ExternalApiField, F.ExternalApiField>,
    ITypeConverter<F.ExternalApiField, ExternalApiField>
{
    public ExternalApiField Convert(F.ExternalApiField field, ExternalApiField model, ResolutionContext context)
    {
        model = model ?? new ExternalApiField();
        model.Disabled = field.Disabled;
        model.Id = field.FieldName;
        model.Hidden = field.Hidden;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings =
            context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        model.InputPlaceholder = field.InputPlaceholder;
        // The single FieldValue maps to Value here, not to Values as in the custom and date field
        // converters.
        model.Value = field.FieldValue;
        model.ReadOnly = field.ReadOnly;
        // Requires the stored field to have a non-null ExternalApiConfig, since a null one throws
        // NullReferenceException. A new config model is created on each call, so an existing
        // destination's config object is replaced rather than updated.
        model.ExternalApiConfig = new ExternalApiConfigModel
        {
            CapabilityId = field.ExternalApiConfig.CapabilityId,
            InstanceId = field.ExternalApiConfig.InstanceId,
            Settings = field.ExternalApiConfig.Settings
        };
        return model;
    }

    public F.ExternalApiField Convert(ExternalApiField model, F.ExternalApiField field, ResolutionContext context)
    {
        field = field ?? new F.ExternalApiField();
        field.DisplayName = model.Name;
        // FieldType is set to EXTERNAL on save, whatever the existing field held.
        field.FieldType = FieldTypes.EXTERNAL;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings = context.Mapper.Map<F.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.CustomCss = model.CustomCss;
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        field.FieldValue = model.Value;
        field.ReadOnly = model.ReadOnly;
        // Same rule in this direction: the model's ExternalApiConfig must be non-null, and the
        // stored field receives a fresh E.ExternalApiConfig. Any value on the previous config
        // object other than these three is therefore not carried over.
        field.ExternalApiConfig = new E.ExternalApiConfig()
        {
            CapabilityId= model.ExternalApiConfig.CapabilityId,
            InstanceId = model.ExternalApiConfig.InstanceId,
            Settings = model.ExternalApiConfig.Settings
        };
        return field;
    }
} 
