/*
 * Maps lookup fields in both directions between the administration LookupField (aliased as Field)
 * and the API LookupField model. Most properties copy straight across, several renamed on the way:
 * FieldName↔Id, DisplayName↔Name, ProviderName↔Provider, DefaultValue↔Default. No fixed FieldTypes
 * value is written here. Instead, the field's type is translated through context.Mapper into the
 * model's Display and back, so a round trip depends on both enum maps being held by the same
 * mapper. Validation and visibility settings also go through the mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using Field = PriraTor.WebApps.Administration.Fields.LookupField;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class LookupConverter : ITypeConverter<LookupField, Field>,
                               ITypeConverter<Field, LookupField>
{
    public LookupField Convert(Field field, LookupField model, ResolutionContext context)
    {
        // When AutoMapper supplies an existing model it is updated in place, otherwise a new one
        // is created. Properties not assigned below keep their existing values.
        model ??= new LookupField();

        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings =
            context.Mapper.Map<Validation.FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        // The field's type is carried in the model as Display. The conversion to
        // LookupFieldDisplayType is delegated to context.Mapper, so whatever enum mapping that
        // mapper holds decides the result.
        model.Display  = context.Mapper.Map<LookupFieldDisplayType>(field.FieldType);
        model.DataQueryId = field.DataQueryId;
        model.DataSourceId = field.DataSourceId;
        model.Provider = field.ProviderName;
        model.AutoRefresh = field.AutoRefresh;
        model.ExcludeExistingValueOnRefresh = field.ExcludeExistingValueOnRefresh;
        model.DisplayInline = field.DisplayInline;
        model.SelectedColumns = field.SelectedColumns;
        model.AllowValueEdit = field.AllowValueEdit;
        model.Default = field.DefaultValue;
        model.InlineColumns = field.InlineColumns;
        model.InputPlaceholder = field.InputPlaceholder;
        model.LabelHidden = field.LabelHidden;
        model.CustomCss = field.CustomCss;
        model.ReadOnly = field.ReadOnly;
        model.AutoComplete = field.AutoComplete;
        model.RequireResults = field.RequireResults;
        model.NoResultsValues = field.NoResultsValues;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        model.ModalSize = field.ModalSize;
        model.SuffixSymbol = field.SuffixSymbol;
        model.PrefixSymbol = field.PrefixSymbol;
        model.SearchingPrompt = field.SearchingPrompt;
        model.ClearSearchOnSelect = field.ClearSearchOnSelect;
        // SystemLookupType, SystemLookupValue, Delimiter and the remaining settings are plain
        // assignments with no translation or checking. Whatever the source holds, including null,
        // carries over unchanged.
        model.SystemLookupType = field.SystemLookupType;
        model.SystemLookupValue = field.SystemLookupValue;
        model.Delimiter = field.Delimiter;
        model.AllFieldsRelated = field.AllFieldsRelated;
        model.EvaluateResultPlaceholders = field.EvaluateResultPlaceholders;

        return model;
    }

    public Field Convert(LookupField model, Field field, ResolutionContext context)
    {
        // Same null-destination rule as the other direction: a missing field is created, and an
        // existing one is overwritten property by property.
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
        // Reverse of the Display mapping. The model's Display is turned back into Field.LookupType
        // by context.Mapper, and that value becomes FieldType, so the type tag comes from the
        // model rather than from a constant.
        field.FieldType = context.Mapper.Map<Field.LookupType>(model.Display);
        field.DataQueryId = model.DataQueryId;
        field.DataSourceId = model.DataSourceId;
        field.ProviderName = model.Provider;
        field.AutoRefresh = model.AutoRefresh;
        field.ExcludeExistingValueOnRefresh = model.ExcludeExistingValueOnRefresh;
        field.DisplayInline = model.DisplayInline;
        field.SelectedColumns = model.SelectedColumns;
        field.AllowValueEdit = model.AllowValueEdit;
        field.DefaultValue = model.Default;
        field.InlineColumns = model.InlineColumns;
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        field.CustomCss = model.CustomCss;
        field.ReadOnly = model.ReadOnly;
        field.AutoComplete = model.AutoComplete;
        field.RequireResults = model.RequireResults;
        field.NoResultsValues = model.NoResultsValues;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        field.ModalSize = model.ModalSize;
        field.SuffixSymbol = model.SuffixSymbol;
        field.PrefixSymbol = model.PrefixSymbol;
        field.SearchingPrompt = model.SearchingPrompt;
        field.ClearSearchOnSelect = model.ClearSearchOnSelect;
        field.Delimiter = model.Delimiter;
        field.SystemLookupType = model.SystemLookupType;
        field.SystemLookupValue = model.SystemLookupValue;
        field.AllFieldsRelated = model.AllFieldsRelated;
        field.EvaluateResultPlaceholders  = model.EvaluateResultPlaceholders;

        return field;
    }
}
