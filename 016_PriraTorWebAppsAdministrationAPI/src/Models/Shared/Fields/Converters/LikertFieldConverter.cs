/*
 * Converts Likert fields in both directions between the administration LikertField and the API
 * LikertField model, as AutoMapper type converters. Each Convert fills the destination it is
 * given, or a new one when that is null, property by property. It renames FieldName/DisplayName to
 * Id/Name and back. Validation and visibility settings are not assigned directly but passed to
 * context.Mapper, so their result depends on the maps held by that same mapper configuration.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using System.Linq;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class LikertFieldConverter : ITypeConverter<LikertField, Administration.Fields.LikertField>,
                                    ITypeConverter<Administration.Fields.LikertField, LikertField>
{
    public LikertField Convert(Administration.Fields.LikertField field, LikertField model, ResolutionContext context)
    {
        // AutoMapper passes null here when mapping to a new object and an existing instance when
        // mapping onto one. In that case properties are overwritten in place, and any property not
        // assigned below keeps its previous value.
        model ??= new LikertField();

        model.Disabled = field.Disabled;
        model.LabelHidden = field.LabelHidden;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<Validation.FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        // Questions and answers are rebuilt as new SelectionValue objects from each item's Name
        // and Value. A null source list stays null rather than becoming an empty array, while an
        // empty list yields an empty array.
        model.LikertQuestions = field.LikertQuestions?.Select(value => new SelectionValue(value.Name, value.Value)).ToArray();
        model.LikertAnswers = field.LikertAnswers?.Select(value => new SelectionValue(value.Name, value.Value)).ToArray();
        model.InputPlaceholder = field.InputPlaceholder;
        model.ReadOnly = field.ReadOnly;
        model.Hidden = field.Hidden;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        model.ShowInSummary = field.ShowInSummary;
        
        return model;
    }

    public Administration.Fields.LikertField Convert(LikertField model, Administration.Fields.LikertField field, ResolutionContext context)
    {
        field ??= new Administration.Fields.LikertField();

        // The type tag is set to Likert on every conversion, so an existing destination holding
        // another FieldTypes value is overwritten.
        field.FieldType = Administration.Fields.FieldTypes.Likert;
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.LabelHidden = model.LabelHidden;
        // Same rebuild as in the other direction, but the administration SelectionValue is filled
        // by object initializer; null lists stay null.
        field.LikertQuestions = model.LikertQuestions?.Select(value => new Administration.Fields.SelectionValue() { Name = value.Name, Value = value.Value }).ToArray();
        field.LikertAnswers = model.LikertAnswers?.Select(value => new Administration.Fields.SelectionValue() { Name = value.Name, Value = value.Value }).ToArray();
        field.CustomCss = model.CustomCss;
        // ShowInSummary is copied in both directions by this converter.
        field.ShowInSummary = model.ShowInSummary;
        field.InputPlaceholder = model.InputPlaceholder;
        field.ReadOnly = model.ReadOnly;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
                
        return field;
    }
}
