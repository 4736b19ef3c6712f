using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

/// <summary>
/// Picks what to do when the primary search finds nothing; the Description text is the label shown
/// to the user.
/// </summary>
internal enum SearchFallbackActions
{
  /// <summary>
  /// Finish the search action if the primary search yields no results
  /// </summary>
  [Description("Ignore")]
  Ignore,
  
  /// <summary>
  /// Use a fallback search if the primary fails
  /// </summary>
  [Description("Use Fallback Search")]
  UseFallbackSearch,
  
  /// <summary>
  /// Show Available Items if no items are found
  /// </summary>
  [Description("Show Available Items")]
  ShowAvailableItems,

  /// <summary>
  /// Show a search form to re-query for items if the search operation returns no results
  /// </summary>
  [Description("Show Search Form")]
  ShowSearchForm,
}
