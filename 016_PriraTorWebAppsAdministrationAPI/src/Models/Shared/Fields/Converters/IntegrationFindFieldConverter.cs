/*
 * Converts integration find fields in both directions between the domain IntegrationFindField and
 * the API model of the same name, and AutoMapper calls it as a type converter. The domain-to-API
 * direction fills in defaults for anything missing: a "browse" default view, a "simple" value
 * type, false search flags, empty constraint lists and the model's Default value configurations.
 * The API-to-domain direction copies most nested values as given and always builds Browse, Search,
 * and both the Record and Simple value parts. Validation, visibility, settings and record-format
 * objects go through context.Mapper, so their own mappings must be registered on the same mapper.
 */
using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util;
using ApiModels = PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using DomainFields = PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

/// <summary>
/// Registered for both directions. Each Convert ignores the destination argument and returns a
/// newly built object.
/// </summary>
internal class IntegrationFindFieldConverter : ITypeConverter<DomainFields.IntegrationFindField, ApiModels.IntegrationFindField>,
    ITypeConverter<ApiModels.IntegrationFindField, DomainFields.IntegrationFindField>
{
    /// <summary>
    /// Builds the API view of a stored field. Arrays kept in the domain, namely the simple and
    /// record display properties and the record properties, become single strings through
    /// Join(";"). The reverse Convert turns them back with Split(';').
    /// </summary>
    public ApiModels.IntegrationFindField Convert(DomainFields.IntegrationFindField source,
        ApiModels.IntegrationFindField destination, ResolutionContext context
    )
    {
        // FieldName maps to Id and DisplayName maps to Name. Validation and visibility settings
        // are translated by the mapper's own registered mappings.
        var model = new ApiModels.IntegrationFindField
        {
            Id = source.FieldName,
            Name = source.DisplayName,
            Disabled = source.Disabled,
            Hidden = source.Hidden,
            LabelHidden = source.LabelHidden,
            InputPlaceholder = source.InputPlaceholder,
            FieldColumnSettings = source.FieldColumnSettings,
            FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(source.FieldValidationSettings),
            FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(source.FieldVisibilitySettings),
            CustomCss = source.CustomCss
        };
        // Browse settings stay null, not an empty array, when the source has none. Display is
        // always created, so a missing domain Display yields a BrowseDisplay whose DefaultShown
        // and RestrictShown are null.
        model.Browse = new IntegrationBrowseConfiguration
        {
            ActionId = source.Browse.ActionId,
            Enabled = source.Browse.Enabled,
            Settings = source.Browse?.Settings == null
                ? null
                : context.Mapper.Map<SettingValue[]>(source.Browse.Settings),
            DefaultContainer = source.Browse.DefaultContainer,
            Display = new ApiModels.BrowseDisplay
            {
                DefaultShown = source.Browse.Display?.DefaultShown,
                RestrictShown = source.Browse.Display?.RestrictShown
            },
            MaxDepth = source.Browse.MaxDepth
        };
        model.ModalSize = source.ModalSize;
        model.DefaultValue = source.DefaultValue;
        model.DefaultDisplayValue = source.DefaultDisplayValue;
        model.SubHeader = source.SubHeader;
        model.HelpText = source.HelpText;
        model.HelpBubble = source.HelpBubble;
        model.ReuseValue = source.ReuseValue;
        model.IntegrationId = source.IntegrationId;
        // A field saved without a default view is presented as "browse".
        model.DefaultView = source.DefaultView ?? "browse";
        // Each search display flag falls back to false when Display or DefaultConstraints is
        // absent. A missing constraint list becomes an empty array, so the model always carries a
        // DefaultConstraints object.
        model.Search = new IntegrationSearchConfiguration
        {
            Enabled = source.Search.Enabled,
            ActionId = source.Search.ActionId,
            Settings = source.Search?.Settings == null
                ? null
                : context.Mapper.Map<SettingValue[]>(source.Search.Settings),
            Display = new ApiModels.SearchDisplay
            {
                DefaultShown = source.Search.Display?.DefaultShown,
                RestrictShown = source.Search.Display?.RestrictShown,
                EmptySearch = source.Search.Display?.EmptySearch ?? false,
                TriggerOnOpen = source.Search.Display?.TriggerOnOpen ?? false,
                AutoSelectSingle = source.Search.Display?.AutoSelectSingle ?? false,
                DefaultConstraints = new ApiModels.DefaultConstraints
                {
                    Enabled = source.Search.Display?.DefaultConstraints?.Enabled ?? false,
                    Type = source.Search.Display?.DefaultConstraints?.Type,
                    Constraints = (source.Search?.Display?.DefaultConstraints?.Constraints
                                   ?? Enumerable.Empty<DomainFields.DefaultConstraint>())
                        .Select(c => new ApiModels.DefaultConstraint
                        {
                            Property = c.Property,
                            Operator = c.Operator,
                            Placeholder = c.Placeholder,
                            Hidden = c.Hidden
                        })
                        .ToArray()
                }
            }
        };

        // The value type defaults to "simple" when the source has no Value or no Type.
        var value = new ApiModels.IntegrationFindValueConfiguration { Type = source.Value?.Type ?? "simple" };
        // When there is no simple configuration, the shared Default instance is assigned instead
        // of null.
        value.Simple = source.Value?.Simple != null
            ? new ApiModels.IntegrationFindSimpleValueConfiguration
            {
                KeyProperty = source.Value.Simple.Key,
                NameProperty = source.Value.Simple.Display?.Join(";")
            }
            : ApiModels.IntegrationFindSimpleValueConfiguration.Default;
        // UseAll defaults to true here, while the reverse Convert defaults it to false when the
        // record part is absent. Format goes through the mapper's record-format mapping.
        value.Record = source.Value?.Record != null
            ? new ApiModels.IntegrationFindRecordValueConfiguration
            {
                DisplayProperty = source.Value.Record.Display?.Join(";"),
                Properties = source.Value.Record.Properties?.Join(";"),
                UseAll = source.Value.Record?.UseAll ?? true,
                Format = context.Mapper.Map<ApiModels.RecordValueFormat>(source.Value.Record.Format)
            }
            : ApiModels.IntegrationFindRecordValueConfiguration.Default;
        model.Value = value;
        return model;
    }

    /// <summary>
    /// Builds the domain field from an API model. Unlike the other direction, DefaultView is copied
    /// with no fallback and the search display flags are copied as given. Browse, Browse.Display,
    /// Search, Search.Display and Value are read without null checks, so the model must supply
    /// them.
    /// </summary>
    public DomainFields.IntegrationFindField Convert(ApiModels.IntegrationFindField source,
        DomainFields.IntegrationFindField destination, ResolutionContext context
    )
    {
        var field = new DomainFields.IntegrationFindField();
        field.FieldName = source.Id;
        field.DisplayName = source.Name;
        field.Disabled = source.Disabled;
        field.LabelHidden = source.LabelHidden;
        field.Hidden = source.Hidden;
        field.InputPlaceholder = source.InputPlaceholder;
        field.FieldColumnSettings = source.FieldColumnSettings;
        field.CustomCss = source.CustomCss;
        // Validation and visibility models are turned back into domain settings through the
        // mapper.
        field.FieldValidationSettings = context.Mapper.Map<FieldValidationSettings>(source.FieldValidationSettings);
        field.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettings>(source.FieldVisibilitySettings);
        // Browse settings pass straight to the mapper with no null branch, unlike the
        // domain-to-API direction.
        field.Browse = new DomainFields.BrowseSettings
        {
            ActionId = source.Browse.ActionId,
            Enabled = source.Browse.Enabled,
            Settings = context.Mapper.Map<DomainFields.SavedSetting[]>(source.Browse.Settings),
            Display = new DomainFields.BrowseDisplay
            {
                RestrictShown = source.Browse.Display.RestrictShown,
                DefaultShown = source.Browse.Display.DefaultShown
            },
            DefaultContainer = source.Browse.DefaultContainer,
            MaxDepth = source.Browse.MaxDepth
        };
        field.ModalSize = source.ModalSize;
        field.DefaultValue = source.DefaultValue;
        field.DefaultDisplayValue = source.DefaultDisplayValue;
        field.SubHeader = source.SubHeader;
        field.HelpText = source.HelpText;
        field.HelpBubble = source.HelpBubble;
        field.ReuseValue = source.ReuseValue;
        // Only DefaultConstraints is guarded. Absent constraints become Enabled false, a null Type
        // and an empty array.
        field.Search = new DomainFields.SearchSettings
        {
            ActionId = source.Search.ActionId,
            Enabled = source.Search.Enabled,
            Settings = context.Mapper.Map<DomainFields.SavedSetting[]>(source.Search.Settings),
            Display = new DomainFields.SearchDisplay
            {
                RestrictShown = source.Search.Display.RestrictShown,
                DefaultShown = source.Search.Display.DefaultShown,
                EmptySearch = source.Search.Display.EmptySearch,
                TriggerOnOpen = source.Search.Display.TriggerOnOpen,
                AutoSelectSingle = source.Search.Display.AutoSelectSingle,
                DefaultConstraints = new DomainFields.DefaultConstraints
                {
                    Enabled = source.Search.Display?.DefaultConstraints?.Enabled ?? false,
                    Type = source.Search.Display?.DefaultConstraints?.Type,
                    Constraints = (source.Search?.Display?.DefaultConstraints?.Constraints
                                   ?? Enumerable.Empty<ApiModels.DefaultConstraint>())
                        .Select(c => new DomainFields.DefaultConstraint
                        {
                            Property = c.Property,
                            Operator = c.Operator,
                            Placeholder = c.Placeholder,
                            Hidden = c.Hidden
                        })
                        .ToArray()
                }
            }
        };
        field.DefaultView = source.DefaultView;
        field.IntegrationId = source.IntegrationId;
        // Record and Simple are both always created, even if the model sends only one of them.
        // Strings are split on ';', so "Name;Email" becomes ["Name","Email"], and a missing record
        // Format is stored as Piped.
        field.Value = new DomainFields.ValueConfiguration
        {
            Type = source.Value.Type,
            Record = new DomainFields.RecordValueConfiguration
            {
                Properties = source.Value.Record?.Properties?.Split(';'),
                UseAll = source.Value.Record?.UseAll ?? false,
                Display = source.Value.Record?.DisplayProperty?.Split(';'),
                Format = context.Mapper.Map<DomainFields.RecordValueFormat>(
                    source.Value.Record?.Format ?? ApiModels.RecordValueFormat.Piped)
            },
            Simple = new DomainFields.SimpleValueConfiguration
            {
                Display = source.Value.Simple?.NameProperty?.Split(';'),
                Key = source.Value.Simple?.KeyProperty
            }
        };
        return field;
    }
}
