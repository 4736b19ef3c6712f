/*
 * Logical operator joining the visibility rules of a custom action, AND or OR.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility.Rules;
public enum ActionVisibilityComparisonOperator
{
    AND,
    OR
}
