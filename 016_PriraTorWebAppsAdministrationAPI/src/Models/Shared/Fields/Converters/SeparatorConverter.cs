/*
 * Converts a page separator between the administration field type and the API Separator model, in
 * both directions, for AutoMapper. Only identity, layout, visibility, label, icon, disabled state
 * and help text are carried, and no validation settings are mapped.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class SeparatorConverter : ITypeConverter<Separator, Administration.Fields.PageSeperator>,
    ITypeConverter<Administration.Fields.PageSeperator, Separator>
{
    public Separator Convert(Administration.Fields.PageSeperator field, Separator? model, ResolutionContext context)
    {
        model ??= new Separator();

        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.Hidden = field.Hidden;
        model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        // The stored HelpText appears on the model as InformationText, and the reverse method
        // writes it back to HelpText, so the two names refer to one value.
        model.InformationText = field.HelpText;
        model.Icon = field.Icon;
        model.Disabled = field.Disabled;

        return model;
    }

    public Administration.Fields.PageSeperator Convert(Separator model, Administration.Fields.PageSeperator field, ResolutionContext context)
    {
        field ??= new Administration.Fields.PageSeperator();

        field.DisplayName = model.Name;
        field.Hidden = model.Hidden;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        // Needs a registered map for the visibility settings types in the configuration that owns
        // context.Mapper.
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.HelpText = model.InformationText;
        field.Disabled = model.Disabled;
        field.Icon = model.Icon;

        return field;
    }
}
