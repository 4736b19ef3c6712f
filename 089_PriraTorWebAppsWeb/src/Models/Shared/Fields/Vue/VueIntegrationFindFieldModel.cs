// Written for the build: the browser model of an integration find field, as VueHelper makes it from 015's
// IntegrationFindField, FindFieldFactory fills its defaults and search conditions, and ApplyMetadata sets the
// stored value on its ExistingValue.
using System;
using System.Linq;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

/// <summary>
/// Combines settings copied from the field in the constructor with ExistingValue. ExistingValue
/// starts as an empty object, so its parts can be set without creating it first.
/// </summary>
[DataContract]
internal class VueIntegrationFindFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "integrationFind";

    public VueIntegrationFindFieldModel(IntegrationFindField field) : base(field)
    {
        IntegrationId = field.IntegrationId;
        DefaultView = field.DefaultView;
        ModalSize = field.ModalSize;
        DefaultValue = field.DefaultValue;
        DefaultDisplayValue = field.DefaultDisplayValue;
        // The pattern { Enabled: true } is false both for a null section and for a disabled one.
        // In both cases the browser gets null instead of a settings object.
        Browse = field.Browse is { Enabled: true } ? new VueBrowseConfiguration(field.Browse) : null;
        Search = field.Search is { Enabled: true } ? new VueSearchConfiguration(field.Search) : null;
        // Mapped only when the field has a value configuration; otherwise Value stays null.
        Value = field.Value is null ? null : mapValue(field.Value);
    }

    [DataMember(Name = "integrationId")] public Guid? IntegrationId { get; set; }
    [DataMember(Name = "defaultView")] public string DefaultView { get; set; }
    [DataMember(Name = "modalSize")] public string ModalSize { get; set; }
    [DataMember(Name = "defaultValue")] public string DefaultValue { get; set; }
    [DataMember(Name = "defaultDisplayValue")] public string DefaultDisplayValue { get; set; }
    [DataMember(Name = "browse")] public VueBrowseConfiguration? Browse { get; set; }
    [DataMember(Name = "search")] public VueSearchConfiguration? Search { get; set; }
    [DataMember(Name = "value")] public VueFindValueConfiguration? Value { get; set; }

    /// <summary>The stored value and its display text; ApplyMetadata sets both on this object.</summary>
    [DataMember(Name = "existingValue")] public VueFindExistingValueModel ExistingValue { get; set; } = new();

    /// <summary>
    /// A record configuration wins. When Record is set, Simple is ignored, and the result carries
    /// the record format name and its property and display columns. Otherwise only Simple's key and
    /// display are used, and when Simple is also null, both come out null.
    /// </summary>
    private static VueFindValueConfiguration mapValue(ValueConfiguration value) => value.Record is not null
        ? new VueFindValueConfiguration
        {
            RecordFormat = value.Record.Format.ToString(),
            RecordColumns = value.Record.Properties,
            DisplayColumns = value.Record.Display,
        }
        : new VueFindValueConfiguration
        {
            ValueColumn = value.Simple?.Key,
            DisplayColumns = value.Simple?.Display,
        };
}

[DataContract]
internal class VueSearchConfiguration
{
    /// <summary>
    /// Every setting is read from search.Display. When Display is null, both arrays stay null and
    /// the three flags fall back to false.
    /// </summary>
    public VueSearchConfiguration(SearchSettings search)
    {
        DefaultShown = search.Display?.DefaultShown;
        RestrictShown = search.Display?.RestrictShown;
        EmptySearch = search.Display?.EmptySearch ?? false;
        TriggerOnOpen = search.Display?.TriggerOnOpen ?? false;
        AutoSelectSingle = search.Display?.AutoSelectSingle ?? false;
        var constraints = search.Display?.DefaultConstraints;
        // A null constraints object or one with Enabled false leaves DefaultConstraints at its
        // empty default.
        if (constraints is { Enabled: true })
        {
            // A null Constraints list becomes an empty Conditions array. Each constraint's
            // Placeholder is sent as the condition's Value.
            DefaultConstraints = new VueDefaultConstraints
            {
                Type = constraints.Type,
                Conditions = (constraints.Constraints ?? []).Select(c => new VueDefaultConstraint
                {
                    Property = c.Property,
                    Operator = c.Operator,
                    Value = c.Placeholder,
                    Hidden = c.Hidden,
                }).ToArray(),
            };
        }
    }

    /// <summary>
    /// Null when the search settings have no Display section.
    /// </summary>
    [DataMember(Name = "defaultShown")] public string[] DefaultShown { get; set; }
    [DataMember(Name = "restrictShown")] public string[] RestrictShown { get; set; }
    [DataMember(Name = "emptySearch")] public bool EmptySearch { get; set; }
    [DataMember(Name = "triggerOnOpen")] public bool TriggerOnOpen { get; set; }
    [DataMember(Name = "autoSelectSingle")] public bool AutoSelectSingle { get; set; }

    /// <summary>Empty (no conditions) when the field sets no default constraints.</summary>
    [DataMember(Name = "defaultConstraints")] public VueDefaultConstraints DefaultConstraints { get; set; } = new();
}
