using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

/// <summary>
/// How many hits a search returns; SingleItem treats more than one hit as an error.
/// </summary>
internal enum SearchResultTypes
{
  /// <summary>
  /// Return the First Item
  /// </summary>
  [Description("First Item")]
  FirstItem,
  
  /// <summary>
  /// Return as Single Item - Error if multiple items found
  /// </summary>
  [Description("Single Item")]
  SingleItem,
  
  /// <summary>
  /// Return All Items found
  /// </summary>
  [Description("All Items")]
  AllItems
}
