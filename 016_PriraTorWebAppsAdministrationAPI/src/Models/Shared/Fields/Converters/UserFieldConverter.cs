/*
 * AutoMapper type converter that copies a user information field between the API UserField model
 * and the administration UserInfoField in both directions. Each Convert reuses the destination
 * AutoMapper passes in or creates one, copies the properties by hand and maps validation and
 * visibility settings through context.Mapper, which needs maps for those settings types.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.Fields;
using AdminFields = PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class
    UserFieldConverter : ITypeConverter<UserInfoField,
        UserField>, ITypeConverter<UserField,
        PriraTor.WebApps.Administration.Fields.UserInfoField>
{
    /// <summary>
    /// Administration to API: FieldName becomes Id and DisplayName becomes Name, while InfoType,
    /// AlwaysUpdate and UserSearchMode are copied unchanged.
    /// </summary>
    public UserField Convert(PriraTor.WebApps.Administration.Fields.UserInfoField field,
        UserField? model, ResolutionContext context)
    {
        // Null when AutoMapper builds a new object rather than mapping onto an existing one.
        model ??= new UserField();

        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<Visibility.FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.InfoType = field.InfoType;
        model.Hidden = field.Hidden;
        model.LabelHidden = field.LabelHidden;
        model.CustomCss = field.CustomCss;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.AlwaysUpdate = field.AlwaysUpdate;
        model.UserSearchMode = field.UserSearchMode;
        return model;
    }

    /// <summary>
    /// API to administration, mirroring the method above; only the properties listed here survive a
    /// round trip, so a new property on either class must be added to both methods.
    /// </summary>
    public PriraTor.WebApps.Administration.Fields.UserInfoField Convert(Models.UserField model,
        PriraTor.WebApps.Administration.Fields.UserInfoField? field, ResolutionContext context)
    {
        field ??= new PriraTor.WebApps.Administration.Fields.UserInfoField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<AdminFields.FieldValidationSettings>(model
            .FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<AdminFields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.InfoType = model.InfoType;
        field.AlwaysUpdate = model.AlwaysUpdate;
        field.Hidden = model.Hidden;
        field.LabelHidden = model.LabelHidden;
        field.CustomCss = model.CustomCss;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.UserSearchMode = model.UserSearchMode;
        return field;
    }
}
