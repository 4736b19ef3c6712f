/*
 * Lists nine comparison operators, for both ordering and text matching.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

public enum SearchOperatorTypes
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
