/*
 * Lists the three kinds of value a search field holds.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

public enum FieldDataTypes
{
  String,
  Boolean,
  Number
}
