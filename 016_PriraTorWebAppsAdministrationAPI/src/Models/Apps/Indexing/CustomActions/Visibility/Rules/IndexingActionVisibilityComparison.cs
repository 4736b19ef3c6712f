/*
 * A comparison visibility rule holding a list of checks that starts empty.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility.Rules;

public class ActionVisibilityComparisonCheck
{
    /// <summary>
    /// Input and Target each pair a string with its own flag, InputIsFieldId or TargetIsFieldId,
    /// and each check carries its own LogicOperator enum.
    /// </summary>
    public bool InputIsFieldId { get; set; }
    public string? Input { get; set; }
    public string? Comparison { get; set; }
    public bool TargetIsFieldId { get; set; }
    public string? Target { get; set; }
    public ActionVisibilityComparisonOperator LogicOperator { get; set; }
}

public class IndexingActionVisibilityComparison : IndexingCustomActionVisibilityRule
{
    public List<ActionVisibilityComparisonCheck> Comparisons { get; set; } = new();
}
