using System.Collections.Generic;
using System.Threading;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.TalnoRel.Service.Actions;

/// <summary>
/// Service-side search for one model type, with fields given as id and display name pairs.
/// </summary>
internal interface ISearchHandler<TModel>
{
	(string, string) SearchType { get; }

	string NameFieldId {get;}

	// The search (Search.cs) reads each field's id as Name and its display name as Label.
	IReadOnlyList<(string Name, string Label)>
		GetModelFields();

	/// <summary>
	/// Reads the values of the fields listed by GetModelFields from each result.
	/// </summary>
	IFieldExtractor<TModel> FieldExtractor {get;}

	/// <summary>
	/// Maps a field id of the model to the name used in the search query.
	/// </summary>
	string ConvertModelFieldToSearch(string model_field);

	IAsyncEnumerable<TModel> ExecuteSearchAsync(IContext context, PrimeClient client,
		SearchOptions search_params, CancellationToken cancellation_token);
}
