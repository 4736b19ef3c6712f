/*
 * Operators a condition can use; Contains, StartsWith and EndsWith act as text tests only on
 * string fields.
 */
namespace PriraTor.WebApps.Connectors.Search.Parsing
{
  public enum SearchConditionOperator
  {
    Equals,
    NotEquals,
    LessThan,
    LessThanOrEquals,
    GreaterThan,
    GreaterThanOrEquals,
    Contains,
    StartsWith,
    EndsWith
  }
}
