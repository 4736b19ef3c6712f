using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

// API side of the field visibility rules in PriraTor.WebApps.Administration.Visibility.Fields, mapped
// both ways by FieldModelProfile; the discriminator keys are the rules' TypeIds.

/// <summary>
/// A field's visibility rules and whether a hidden field's value is still submitted.
/// </summary>
public class FieldVisibilitySettingsModel
{
    public bool SubmitHiddenFieldValue { get; set; }
    public List<FieldVisibilityModel> Rules { get; set; } = new List<FieldVisibilityModel>();
}

[Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("comparison", typeof(ComparisonFieldVisibilityModel))]
[JsonInheritance("query", typeof(QueryFieldVisibilityModel))]
[JsonInheritance("custom", typeof(CustomFieldVisibilityModel))]
public abstract class FieldVisibilityModel
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public FieldVisibilityActionModel SuccessfulAction { get; set; }
    public bool SkipIfSuccessful { get; set; }
    public FieldVisibilityActionModel FailureAction { get; set; }
    public bool SkipIfFailure { get; set; }
    public bool AdvancedMode { get; set; }
}

public class ComparisonFieldVisibilityModel : FieldVisibilityModel
{
    public List<ComparisonVisibilityModel> ComparisonChecks { get; set; }
}

/// <summary>Shows or hides the field from the result of a data query.</summary>
public class QueryFieldVisibilityModel : FieldVisibilityModel
{
    public string Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
}

/// <summary>A visibility expression kept as text.</summary>
public class CustomFieldVisibilityModel : FieldVisibilityModel
{
    public string Validator { get; set; }
}
