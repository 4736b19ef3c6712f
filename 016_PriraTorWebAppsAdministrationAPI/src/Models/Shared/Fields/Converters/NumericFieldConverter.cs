/*
 * Converts numeric fields in both directions between the administration NumericField and the API
 * NumericField model. The two Convert methods mirror each other. Each fills the given destination
 * or a new one, and renames FieldName/DisplayName to Id/Name, FieldValue to Values and
 * DefaultValue to Default. Validation and visibility settings are passed through context.Mapper.
 * The model-to-field direction also sets the type tag to Numeric.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using Field = PriraTor.WebApps.Administration.Fields.NumericField;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class NumericFieldConverter : ITypeConverter<NumericField, Field>,
                                     ITypeConverter<Field, NumericField>
{
    public NumericField Convert(Field field, NumericField model, ResolutionContext context)
    {
        // An existing model passed in by AutoMapper is updated in place; null means a new one is
        // created here.
        model ??= new NumericField();

        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings =
            context.Mapper.Map<Validation.FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        model.InputPlaceholder = field.InputPlaceholder;
        // The field's FieldValue appears on the model as Values, and the reverse method writes it
        // back unchanged.
        model.Values = field.FieldValue;
        model.Default = field.DefaultValue;
        model.ReadOnly = field.ReadOnly;
        model.PrefixSymbol = field.PrefixSymbol;
        model.SuffixSymbol = field.SuffixSymbol;
        // Prefix, suffix and decimal-place settings copy as they are; this converter does no
        // rounding or formatting.
        model.AutomaticDecimalPlaces = field.AutomaticDecimalPlaces;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        return model;
    }

    public Field Convert(NumericField model, Field field, ResolutionContext context)
    {
        field ??= new Field();

        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.FieldValue = model.Values;
        field.CustomCss = model.CustomCss;
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        field.DefaultValue = model.Default;
        field.ReadOnly = model.ReadOnly;
        // FieldType is set to Numeric whatever an existing destination held before.
        field.FieldType  = Administration.Fields.FieldTypes.Numeric;
        field.PrefixSymbol = model.PrefixSymbol;
        field.SuffixSymbol = model.SuffixSymbol;
        field.AutomaticDecimalPlaces = model.AutomaticDecimalPlaces;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        return field;
    }
}
