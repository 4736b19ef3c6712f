/*
 * Choices for a field that already holds a value. Description gives display text, and explicit
 * numbers fix each member's value.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search
{
  enum ExistingValueActions
  {
    [Description("Keep Existing")]
    KeepExisting = 0,
    [Description("Replace Existing")]
    ReplaceExisting = 1,
    [Description("Show Available Items")]
    ShowAvailableItems = 2,
    [Description("Show Search Form")]
    ShowSearchForm = 3
  }
}
