/*
 * Field validation of type "comparison" that holds ComparisonValidationModel checks, each with an
 * input, a comparison, a target, InputIsFieldId and TargetIsFieldId flags, and a logic operator.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields;

public class ComparisonFieldValidation : FieldValidation
{
    public override string TypeId => "comparison";
    public bool AdvancedMode { get; set; }

    /// <summary>
    /// Starts null at runtime despite its non-nullable type, so assign it before reading.
    /// </summary>
    public List<ComparisonValidationModel> ComparisonChecks { get; set; } = null!;
}

public class ComparisonValidationModel
{
    public bool InputIsFieldId { get; set; }
    public string Input { get; set; } = null!;
    public string Comparison { get; set; } = null!;
    public bool TargetIsFieldId { get; set; }
    public string Target { get; set; } = null!;
    public ComparisonLogicOperatorValidation LogicOperatorValidation { get; set; }
}
