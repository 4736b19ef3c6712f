/*
 * Converts a signature field between the administration field type and the API model, in both
 * directions, as an AutoMapper type converter. Each method fills the given destination or a new
 * one, renaming FieldName to Id and DisplayName to Name. Validation and visibility settings pass
 * through context.Mapper, so those maps must be configured alongside this one.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class SignatureConverter : ITypeConverter<Models.SignatureField, Administration.Fields.SignatureField>,
    ITypeConverter<Administration.Fields.SignatureField, Models.SignatureField>
{
    public Models.SignatureField Convert(Administration.Fields.SignatureField field, Models.SignatureField? model, ResolutionContext context)
    {
        model ??= new Models.SignatureField();

        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        model.HelpText = field.HelpText;
        // ExistingValue is carried in both directions, so a signature already captured on the
        // stored field survives reading and rewriting the model.
        model.ExistingValue = field.ExistingValue;
        model.LabelHidden = field.LabelHidden;
        model.CustomCss = field.CustomCss;
        model.SubHeader = field.SubHeader;
        // AllowTextSignature is copied as is here and back again in the reverse method, and this
        // converter applies no rule of its own to it.
        model.AllowTextSignature = field.AllowTextSignature;

        return model;
    }

    public Administration.Fields.SignatureField Convert(Models.SignatureField model, Administration.Fields.SignatureField? field, ResolutionContext context)
    {
        // When AutoMapper maps onto an existing field, any property not written below keeps its
        // previous value.
        field ??= new Administration.Fields.SignatureField();

        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings = context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.HelpText = model.HelpText;
        field.ExistingValue = model.ExistingValue;
        field.LabelHidden = model.LabelHidden;
        field.CustomCss = model.CustomCss;
        field.SubHeader = model.SubHeader;
        field.AllowTextSignature = model.AllowTextSignature;

        return field;
    }
}
