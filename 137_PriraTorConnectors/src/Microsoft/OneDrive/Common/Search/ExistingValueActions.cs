using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

/// <summary>
/// Picks what happens when the target field already holds a value; the Description text is the
/// label shown to the user.
/// </summary>
internal enum ExistingValueActions
{
  /// <summary>
  /// Keep the existing value - Skips the action
  /// </summary>
  [Description("Keep Existing")]
  KeepExisting,
  
  /// <summary>
  /// Replace the existing value with a new value
  /// </summary>
  [Description("Replace Existing")]
  ReplaceExisting,
  
  /// <summary>
  /// Show Available Items - When a value exists, show available items
  /// </summary>
  [Description("Show Available Items")]
  ShowAvailableItems,

  /// <summary>
  /// Show a search form immediately instead of starting with an empty query
  /// </summary>
  [Description("Show Search Form")]
  ShowSearchForm,
}
