/*
 * Base class for visibility rules, serialized with NJsonSchema's JsonInheritanceConverter so that
 * the "comparison" and "query" keys select the concrete rule type.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility.Rules;
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility;

[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("comparison", typeof(IndexingActionVisibilityComparison))]
[JsonInheritance("query", typeof(IndexingActionVisibilityQuery))]
public abstract class IndexingCustomActionVisibilityRule
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// Enabled defaults to false here, unlike IndexingCustomAction.Enabled, so a rule read from
    /// JSON without this property is off. Both action properties are enums that take their default
    /// value when absent.
    /// </summary>
    public bool Enabled { get; set; }
    public ActionVisibilityAction SuccessfulAction { get; set; }
    public ActionVisibilityAction FailureAction { get; set; }
    public string? FailureMessage { get; set; }
}
