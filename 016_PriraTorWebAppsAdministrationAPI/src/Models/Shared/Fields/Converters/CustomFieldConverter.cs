/*
 * Converts custom fields between stored and API form through two AutoMapper type-converter
 * methods. Most properties are copied by hand, with FieldName/Id and DisplayName/Name renamed.
 * Validation and visibility settings and the display kind go through context.Mapper, so those maps
 * must exist in the same configuration. Unlike the converters with a fixed type, the stored
 * FieldType is derived from the model's Display value, and selection options may be rebuilt from a
 * semicolon-separated FieldValue.
 */
using System;
using System.Linq;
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
public class CustomFieldConverter : ITypeConverter<CustomField, F.CustomField>,
    ITypeConverter<F.CustomField, CustomField>
{
    public CustomField Convert(F.CustomField field, CustomField model, ResolutionContext context)
    {
        // Reuses an existing destination passed in by AutoMapper, so properties of that object not
        // assigned below keep their values.
        model = model ?? new CustomField();
        model.Disabled = field.Disabled;
        model.LabelHidden = field.LabelHidden;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings =
            context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.ShowInSummary = field.ShowInSummary;
        // Values keeps the raw FieldValue string unchanged, and SelectionValues below may be built
        // from that same string.
        model.Values = field.FieldValue;
        // Explicit selection values take priority. Only when they are null or empty is FieldValue split on
        // ';', giving each part a null Value; for example "a;b" gives two entries named "a" and
        // "b". When both are null, SelectionValues stays null.
        model.SelectionValues = field.SelectionValues?.Any() == true ? field.SelectionValues.Select(value => new SelectionValue(value.Name, value.Value)
                           ).ToArray() 
                         : field.FieldValue?.Split(';').Select(s => new SelectionValue(s, null))
                                   .ToArray();
        // The stored FieldType is turned into the display kind by a registered map, and the
        // reverse method maps Display back to FieldTypes the same way, so the two maps must agree
        // for a round trip.
        model.Display = context.Mapper.Map<CustomDisplayType>(field.FieldType);
        model.Default = field.DefaultValue;
        model.OverwriteExistingWithDefault = field.OverwriteExistingWithDefault;
        model.FindValueOnFocus = field.FindValueOnFocus;
        model.InputPlaceholder = field.InputPlaceholder;
        model.DisplayInline = field.DisplayInline;
        model.InlineColumns = field.InlineColumns;
        model.ReadOnly = field.ReadOnly;
        model.SuffixSymbol = field.SuffixSymbol;
        model.PrefixSymbol = field.PrefixSymbol;
        model.Hidden = field.Hidden;
        model.AutoComplete = field.AutoComplete;
        model.BrowserAutoComplete = field.BrowserAutoComplete;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.BrowserAutoComplete = field.BrowserAutoComplete;
        model.ReuseValue = field.ReuseValue;
        return model;
    }

    /// <summary>
    /// Maps an API model back to a stored custom field. ShowInSummary is written here and is
    /// also read back by the other method.
    /// </summary>
    public F.CustomField Convert(CustomField model, F.CustomField field, ResolutionContext context)
    {
        field = field ?? new F.CustomField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings = context.Mapper.Map<F.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.LabelHidden = model.LabelHidden;
        // Unlike converters with a fixed type, the stored FieldType comes from the model's Display
        // value through the mapper.
        field.FieldType = context.Mapper.Map<FieldTypes>(model.Display);
        field.FieldValue = model.Values;
        // Copied as is, with no fallback to Values. For example, stored FieldValue "a;b" with no
        // selection values reads as options a and b with null Value. Saving that model back writes
        // those two options into SelectionValues, while FieldValue stays "a;b". A null list stays
        // null.
        field.SelectionValues = model.SelectionValues?.Select(value => new Administration.Fields.SelectionValue
                                              {
                                                  Name = value.Name,
                                                  Value = value.Value
                                              }
                                     )
                                    .ToArray();
        field.CustomCss = model.CustomCss;
        field.ShowInSummary = model.ShowInSummary;
        field.DefaultValue = model.Default;
        field.OverwriteExistingWithDefault = model.OverwriteExistingWithDefault;
        field.FindValueOnFocus = model.FindValueOnFocus;
        field.InputPlaceholder = model.InputPlaceholder;
        field.DisplayInline = model.DisplayInline;
        field.InlineColumns = model.InlineColumns;
        field.ReadOnly = model.ReadOnly;
        field.SuffixSymbol = model.SuffixSymbol;
        field.PrefixSymbol = model.PrefixSymbol;
        field.AutoComplete = model.AutoComplete;
        field.BrowserAutoComplete = model.BrowserAutoComplete;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        return field;
    }
}
