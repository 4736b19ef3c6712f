namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;


/// <summary>
/// The values match the validation operator model, 0 and 1, but this is a separate type.
/// </summary>
public enum ComparisonLogicOperatorModel
{
    /// <summary>
    /// When provided this will combine with all subsequent items until a new VisibilityAction clause is started
    /// </summary>
    AND = 0,
    /// <summary>
    /// When provided this will stop a series of and clauses and begin a new list of AND VisibilityAction with the new field
    /// </summary>
    OR = 1
}
