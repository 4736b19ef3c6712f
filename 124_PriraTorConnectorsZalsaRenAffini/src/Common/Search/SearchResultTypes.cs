/*
 * Result selection modes for a search. Description gives each mode's display text, and each mode
 * has a fixed value.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search
{
  enum SearchResultTypes
  {
    [Description("First Item")]
    FirstItem = 0,
    [Description("Single Item")]
    SingleItem = 1,
    [Description("All Items")]
    AllItems = 2
  }
}
