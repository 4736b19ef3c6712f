using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
	/// <summary>
	/// A search request: the type to search, the filters to apply and how to combine them.
	/// </summary>
	public class SearchQuery
	{
		public List<SearchFilter> Filters { get; } = new ();

		public SearchQuery()
		{
		}
		
		/// <summary>
		/// Creates a new search query based on a given search type, filter operator and optional filters.
		/// </summary>
		public SearchQuery(string type_id, LogicalOperators @operator, IEnumerable<SearchFilter>? filters = null)
		{
			if (string.IsNullOrEmpty(type_id))
			{
				throw new ArgumentNullException(nameof(type_id));
			}

			TypeId = type_id;
			Operator = @operator;
			// A null filters argument leaves the list empty instead of null.
			Filters.AddRange(filters ?? Array.Empty<SearchFilter>());
		}

		/// <summary>
		/// Search type ID.
		/// </summary>
		public string? TypeId { get; set; }

		/// <summary>
		/// Operator to be applied when more than one filter is used.
		/// </summary>
		public LogicalOperators Operator { get; set; }
	}
}
