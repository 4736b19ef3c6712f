/*
 * Choices for handling an existing value, each with display text in its Description attribute.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.Leap.Common.Search
{
	enum ExistingValueActions
	{
		[Description("Keep Existing")]
		KeepExisting,
		[Description("Replace Existing")]
		ReplaceExisting,
		[Description("Show Available Items")]
		ShowAvailableItems,
		[Description("Show Search Form")]
		ShowSearchForm
	}
}
