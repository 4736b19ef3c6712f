/*
 * Two values, AND and OR, for combining visibility rules.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules;

public enum CustomActionVisibilityComparisonOperator
{
    AND,
    OR
}
