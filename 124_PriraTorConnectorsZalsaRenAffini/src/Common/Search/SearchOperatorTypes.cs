/*
 * Comparison operators for search criteria. Members take implicit values 0 to 8, so their order
 * matters.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search
{
  public enum SearchOperatorTypes
  {
    Equals,
    NotEquals,

    LessThan,
    LessThanOrEquals,
    GreatherThan,
    GreatherThanOrEquals,

    Contains,
    StartsWith,
    EndsWith
  }
}
