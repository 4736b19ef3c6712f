/*
 * Holds the options shared by every search handler: expression, result limit, display and hidden
 * formats, list display, and the result, fallback, existing-value and form choices. Init-only
 * setters fix them once constructed.
 */
using PriraTor.Connectors.Leap.Common.Search;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Search.Parsing;

namespace PriraTor.Connectors.Leap.Client.Actions
{
	class SearchSettings
	{
		public string SearchExpression { get; init; }
		public int MaxResults { get; init; }
		public string DisplayValueFormat { get; init; }
		public string HiddenValueFormat { get; init; }
		public bool DisplayAsList { get; init; }
		public SearchResultTypes PrimarySearchResultType { get; init; }
		public SearchFallbackActions SearchFallbackAction { get; init; }
		public ExistingValueActions ExistingValueAction { get; init; }
		public SearchFormOptions SearchFormOptions { get; init; }
	}
}
