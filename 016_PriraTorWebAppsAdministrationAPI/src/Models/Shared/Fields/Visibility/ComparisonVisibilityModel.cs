/*
 * One visibility comparison: Input and Target are each treated as a field id or a plain value
 * according to their flag, compared by Comparison, and chained to other comparisons through
 * LogicOperator.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

public class ComparisonVisibilityModel
{
    public bool InputIsFieldId { get; set; }

    public string? Input { get; set; }

    public string? Comparison { get; set; }

    public bool TargetIsFieldId { get; set; }

    public string? Target { get; set; }
    
    public ComparisonLogicOperatorModel LogicOperator { get; set; }
}
