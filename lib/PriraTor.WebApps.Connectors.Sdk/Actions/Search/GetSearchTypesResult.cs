using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
	/// <summary>
	/// Result of listing the search types a connector supports.
	/// </summary>
	public class GetSearchTypesResult : ActionResult
	{
		public GetSearchTypesResult()
		{				
		}

		
		/// <summary>
		/// A single error is always wrapped in a one-element array, and SearchTypes is left null.
		/// </summary>
		public GetSearchTypesResult(StatusCodes status, string? error)
			: this(status, null, [error!])
		{				
		}

		public GetSearchTypesResult(StatusCodes status, IEnumerable<string>? errors)
			: this (status, null, errors)
		{				
		}

		
		/// <summary>
		/// Success form: Errors stays null.
		/// </summary>
		public GetSearchTypesResult(StatusCodes status_code, IEnumerable<SearchType>? search_types)
			: this (status_code, search_types, null)
		{				
		}
		
		
		public GetSearchTypesResult(StatusCodes status, IEnumerable<SearchType>? search_types, IEnumerable<string>? errors)
		{
			Status = status;
			SearchTypes = search_types;
			Errors = errors;
		}

		/// <summary>
		/// Search node types.
		/// </summary>		
		public IEnumerable<SearchType>? SearchTypes { get; set; }

		/// <summary>The id of the search type the search screen opens with.</summary>
		public string? DefaultSearchType { get; set; }			
	}
}
