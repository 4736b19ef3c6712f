/*
 * Converts barcode scan fields both ways between the API model and the administration field type
 * for AutoMapper. Both directions copy properties individually, delegate the validation and
 * visibility settings to context.Mapper, and reuse the destination AutoMapper passes in when it is
 * not null. Unlike the attachment viewer converter, the current value and the read-only flag
 * travel with the field.
 */
using System;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters
{
    internal class BarcodeScanConverter : ITypeConverter<BarcodeScanField, PriraTor.WebApps.Administration.Fields.BarcodeScanField>, ITypeConverter<PriraTor.WebApps.Administration.Fields.BarcodeScanField, BarcodeScanField>
    {
        /// <summary>
        /// Maps the administration field to the API model; Id comes from FieldName and Name from
        /// DisplayName.
        /// </summary>
        public BarcodeScanField Convert(PriraTor.WebApps.Administration.Fields.BarcodeScanField field, BarcodeScanField model, ResolutionContext context)
        {
            // A null destination gets a fresh model; a non-null one is filled in place and
            // returned.
            model = model ?? new BarcodeScanField();

            model.Disabled = field.Disabled;
            model.Hidden = field.Hidden;
            model.Id = field.FieldName;
            model.FieldColumnSettings = field.FieldColumnSettings;
            model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
            model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
            model.Name = field.DisplayName;
            model.CustomCss = field.CustomCss;
            model.LabelHidden = field.LabelHidden;
            model.InputPlaceholder = field.InputPlaceholder;
            // FieldValue is exposed as Value and copied back the same way, so a stored scan result
            // survives a round trip.
            model.Value = field.FieldValue;
            model.ReadOnly = field.ReadOnly;
            model.SubHeader = field.SubHeader;
            model.HelpText = field.HelpText;
            model.HelpBubble = field.HelpBubble;
            model.ReuseValue = field.ReuseValue;

            return model;
        }

        /// <summary>
        /// Maps the API model back to the administration field; the model is dereferenced without a
        /// null check.
        /// </summary>
        public PriraTor.WebApps.Administration.Fields.BarcodeScanField Convert(BarcodeScanField model, PriraTor.WebApps.Administration.Fields.BarcodeScanField field, ResolutionContext context)
        {
            field = field ?? new PriraTor.WebApps.Administration.Fields.BarcodeScanField();

            field.DisplayName = model.Name;
            // The type is fixed here rather than read from the model, so every conversion in this
            // direction stamps BarcodeScan, overwriting whatever a reused destination held.
            field.FieldType = PriraTor.WebApps.Administration.Fields.FieldTypes.BarcodeScan;
            field.FieldName = model.Id;
            field.FieldColumnSettings = model.FieldColumnSettings;
            field.FieldValidationSettings = context.Mapper.Map<PriraTor.WebApps.Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
            field.FieldVisibilitySettings = context.Mapper.Map<PriraTor.WebApps.Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
            field.Disabled = model.Disabled;
            field.Hidden = model.Hidden;
            field.CustomCss = model.CustomCss;
            field.LabelHidden = model.LabelHidden;
            field.InputPlaceholder = model.InputPlaceholder;
            field.FieldValue = model.Value;
            field.ReadOnly = model.ReadOnly;
            field.SubHeader = model.SubHeader;
            field.HelpText = model.HelpText;
            field.HelpBubble = model.HelpBubble;
            field.ReuseValue = model.ReuseValue;

            return field;
        }
    }
}
