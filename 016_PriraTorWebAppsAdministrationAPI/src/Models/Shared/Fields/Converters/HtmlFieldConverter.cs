/*
 * Converts HTML display fields both ways between the administration field type and the API model
 * for AutoMapper. Besides copying names, flags and help text, it turns the IsHtml flag into a
 * render-type enum and back. It also runs the content through the same Base64 check in each
 * direction. Validation, visibility and content type go through the context mapper because each
 * side has its own type for them.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Util.Encoding;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class HtmlFieldConverter :
    ITypeConverter<Administration.Fields.HtmlField, Models.HtmlField>,
    ITypeConverter<Models.HtmlField, Administration.Fields.HtmlField>
{
    public HtmlField Convert(Administration.Fields.HtmlField field, HtmlField? model, ResolutionContext context)
    {
        model ??= new HtmlField();
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        // True gives Html and false gives PlainText; the reverse direction treats every Display
        // other than Html as false, so these two values survive a round trip.
        model.Display = field.IsHtml ? HtmlFieldRenderType.Html : HtmlFieldRenderType.PlainText;
        // Content already judged Base64 passes through unchanged, and anything else is run through
        // ToHTMLBase64. For example, a stored value of plain markup such as a bold tag reaches the
        // model encoded rather than raw.
        model.Content = Base64Helpers.IsBase64(field.Value)
            ? field.Value
            : Base64Helpers.ToHTMLBase64(field.Value);
        model.HtmlTemplateId = field.HtmlTemplateId;
        // The mapper is needed because the model holds HtmlContentTypeModel while the field holds
        // HtmlContentType.
        model.ContentType = context.Mapper.Map<HtmlContentTypeModel>(field.ContentType);
        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        return model;
    }

    public Administration.Fields.HtmlField Convert(HtmlField model, Administration.Fields.HtmlField? field,
        ResolutionContext context)
    {
        field ??= new Administration.Fields.HtmlField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.CustomCss = model.CustomCss;
        // Only the Html render type sets IsHtml; PlainText or any other enum value stores false.
        field.IsHtml = model.Display == HtmlFieldRenderType.Html;
        // The same Base64 check as on the way out: encoded content posted back is stored as sent,
        // and unencoded content is encoded before storage.
        field.Value = Base64Helpers.IsBase64(model.Content)
            ? model.Content
            : Base64Helpers.ToHTMLBase64(model.Content);
        field.HtmlTemplateId = model.HtmlTemplateId;
        field.ContentType = context.Mapper.Map<HtmlContentType>(model.ContentType);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        return field;
    }
}
