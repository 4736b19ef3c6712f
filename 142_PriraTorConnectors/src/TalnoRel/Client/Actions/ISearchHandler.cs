/*
 * Describes a searchable record type. It has default display and hidden value formats, a
 * placeholder replacer and a list of field names. It can also stream search results asynchronously
 * from a PrimeClient and open a search window that starts from initial results and returns an
 * ActionResult with the chosen record.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.Sdk.Client;
using System.Collections.Generic;
using System.Threading;

namespace PriraTor.Connectors.TalnoRel.Client.Actions
{
	internal interface ISearchHandler<TModel>
	{
		string DefaultDisplayValueFormat { get; }

		string DefaultHiddenValueFormat { get; }

		RecordPlaceholderReplacer<TModel> PlaceholderReplacer { get; }

		IReadOnlyList<string> GetModelFields();

		IAsyncEnumerable<TModel> ExecuteSearchAsync(IContext context, PrimeClient client,
			SearchOptions search_params, CancellationToken cancellation_token);

		(ActionResult, TModel) ShowSearchWindow(IContext context, PrimeClient client, SearchOptions search_params,
			IReadOnlyList<TModel> initial_search_results);

	}
}
