/*
 * Lists three result choices, each with display text from its Description attribute.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.Leap.Common.Search
{
	enum SearchResultTypes
	{
		[Description("First Item")]
		FirstItem,
		[Description("Single Item")]
		SingleItem,
		[Description("All Items")]
		AllItems
	}
}
