/*
 * Choices for a search fallback, each labeled for display by its Description attribute.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.Leap.Common.Search
{
	enum SearchFallbackActions
	{
		[Description("Ignore")]
		Ignore,
		[Description("Use Fallback Search")]
		UseFallbackSearch,
		[Description("Show Available Items")]
		ShowAvailableItems,
		[Description("Show Search Form")]
		ShowSearchForm
	}
}
