using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

// API side of the field validation rules in PriraTor.WebApps.Administration.Validation.Fields; each
// model carries the members of its rule, mapped both ways by FieldModelProfile.

/// <summary>Compares field values or constants; AdvancedMode joins the checks with their operators.</summary>
public class ComparisonFieldValidationModel : FieldValidationModel
{
    public bool AdvancedMode { get; set; }
    public List<ComparisonValidationModel> ComparisonChecks { get; set; }
}

/// <summary>One comparison: Input and Target are a field id or a value.</summary>
public class ComparisonValidationModel
{
    public bool InputIsFieldId { get; set; }
    public string Input { get; set; }
    public string Comparison { get; set; }
    public bool TargetIsFieldId { get; set; }
    public string Target { get; set; }
    public ComparisonLogicOperatorModel LogicOperatorValidation { get; set; }
}

/// <summary>A validator expression kept as text.</summary>
public class CustomFieldValidationModel : FieldValidationModel
{
    public string Validator { get; set; }
}

public class AttachmentMinFieldValidationModel : FieldValidationModel
{
    public int Minimum { get; set; }
}

public class AttachmentMaxFieldValidationModel : FieldValidationModel
{
    public int Maximum { get; set; }
}

public class DateFutureFieldValidationModel : FieldValidationModel
{
}

public class DatePastFieldValidationModel : FieldValidationModel
{
}

public class DateMinFieldValidationModel : FieldValidationModel
{
    public DateValueLimiterModel MinValueLimiter { get; set; }
    public string StartDate { get; set; }
    public string StartDateFieldId { get; set; }
    public string StartDateOffset { get; set; }
}

public class DateMaxFieldValidationModel : FieldValidationModel
{
    public DateValueLimiterModel MaxValueLimiter { get; set; }
    public string EndDate { get; set; }
    public string EndDateFieldId { get; set; }
    public string EndDateOffset { get; set; }
}

/// <summary>Validates the value through a connector action of an integration instance.</summary>
public class ConnectorFieldValidationModel : FieldValidationModel
{
    public Guid? InstanceId { get; set; }
    public string ActionId { get; set; }
    public SettingValue[] Settings { get; set; }
}

public class ConfidenceFieldValidationModel : FieldValidationModel
{
    public decimal MinimumConfidenceLevel { get; set; }
    public bool SkipIfNoConfidenceLevel { get; set; }
}
