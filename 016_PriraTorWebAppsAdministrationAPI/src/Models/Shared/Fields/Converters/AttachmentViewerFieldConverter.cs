/*
 * Converts attachment viewer fields both ways between the API model and the administration field
 * type, as an AutoMapper type converter. Each direction copies properties one by one and hands the
 * validation and visibility settings to context.Mapper, so maps for those settings types must be
 * registered in the same configuration. The field type is not read from the model; it is fixed
 * only on the way into the administration type.
 */
using System;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters
{
    public class AttachmentViewerFieldConverter : ITypeConverter<AttachmentViewerField, PriraTor.WebApps.Administration.Fields.AttachmentViewerField>, ITypeConverter<PriraTor.WebApps.Administration.Fields.AttachmentViewerField, AttachmentViewerField>
    {
        /// <summary>
        /// Fills the destination model when AutoMapper passes one, otherwise a new one; the source
        /// field is read without a null check.
        /// </summary>
        public AttachmentViewerField Convert(PriraTor.WebApps.Administration.Fields.AttachmentViewerField field, AttachmentViewerField model, ResolutionContext context)
        {
            model = model ?? new AttachmentViewerField();

            model.Disabled = field.Disabled;
            model.Hidden = field.Hidden;
            // FieldName becomes Id and DisplayName becomes Name; the reverse method applies the
            // opposite pairing.
            model.Id = field.FieldName;
            model.FieldColumnSettings = field.FieldColumnSettings;
            model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
            model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
            model.Name = field.DisplayName;
            model.CustomCss = field.CustomCss;
            model.LabelHidden = field.LabelHidden;
            model.InputPlaceholder = field.InputPlaceholder;
            model.SubHeader = field.SubHeader;
            model.HelpText = field.HelpText;
            model.HelpBubble = field.HelpBubble;
            model.ReuseValue = field.ReuseValue;
            model.PdfViewerZoom = field.PdfViewerZoom;
            model.PdfSidebar = field.PdfSidebar;
            model.HideInfoBanner = field.HideInfoBanner;

            return model;
        }

        /// <summary>
        /// Builds or fills the administration field from the API model; a property added to either
        /// type has to be copied in both Convert methods or it is lost on a round trip.
        /// </summary>
        public PriraTor.WebApps.Administration.Fields.AttachmentViewerField Convert(AttachmentViewerField model, PriraTor.WebApps.Administration.Fields.AttachmentViewerField field, ResolutionContext context)
        {
            field = field ?? new PriraTor.WebApps.Administration.Fields.AttachmentViewerField();

            field.DisplayName = model.Name;
            field.FieldName = model.Id;
            field.FieldColumnSettings = model.FieldColumnSettings;
            field.FieldValidationSettings = context.Mapper.Map<PriraTor.WebApps.Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
            field.FieldVisibilitySettings = context.Mapper.Map<PriraTor.WebApps.Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
            field.Disabled = model.Disabled;
            field.CustomCss = model.CustomCss;
            field.LabelHidden = model.LabelHidden;
            field.InputPlaceholder = model.InputPlaceholder;
            // Set unconditionally, so any FieldType already on a reused destination is overwritten
            // with AttachmentViewer.
            field.FieldType = PriraTor.WebApps.Administration.Fields.FieldTypes.AttachmentViewer;
            field.SubHeader = model.SubHeader;
            field.HelpText = model.HelpText;
            field.HelpBubble = model.HelpBubble;
            field.ReuseValue = model.ReuseValue;
            field.PdfViewerZoom = model.PdfViewerZoom;
            field.PdfSidebar = model.PdfSidebar;
            field.HideInfoBanner = model.HideInfoBanner;
            field.Hidden = model.Hidden;

            return field;
        }
    }
}
