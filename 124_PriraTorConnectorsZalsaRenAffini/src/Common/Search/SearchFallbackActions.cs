/*
 * Actions chosen through SearchFallbackAction. Each member has Description text and a fixed
 * number.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search
{
  enum SearchFallbackActions
  {
    [Description("Ignore")]
    Ignore = 0,
    [Description("Use Fallback Search")]
    UseFallbackSearch = 1,
    [Description("Show Available Items")]
    ShowAvailableItems = 2,
    [Description("Show Search Form")]
    ShowSearchForm = 3
  }
}
