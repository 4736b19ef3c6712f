namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing.Visibility;

public class ActionComparisonVisibilityCheck
{
    public bool InputIsFieldId { get; set; }
    public string Input { get; set; }
    public string Comparison { get; set; }
    public bool TargetIsFieldId { get; set; }
    public string Target { get; set; }
    /// <summary>
    /// Held as free text, unlike ComparisonValidationModel, which uses a typed operator.
    /// </summary>
    public string LogicOperator { get; set; }
}

public class ActionVisibilityBase : IVisibilityRule
{
    public Guid Id { get; set; }
    /// <summary>
    /// Non-nullable but starts null; assign it before use.
    /// </summary>
    public string Name { get; set; } = null!;
    public bool Enabled { get; set; }
    public string? SuccessfulAction { get; set; }
    public string? FailureAction { get; set; }
    public string? FailureMessage { get; set; }
}

/// <summary>
/// Shows, hides or locks the action by comparing item values; checks are joined by their AND/OR.
/// </summary>
public class ActionComparisonVisibility : ActionVisibilityBase
{
    public List<ActionComparisonVisibilityCheck> Comparisons { get; set; } = new();
}

