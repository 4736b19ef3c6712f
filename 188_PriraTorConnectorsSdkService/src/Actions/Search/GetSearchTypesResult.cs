using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Search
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

		/// <summary>
		/// The form the LDAP connector (200) answers with: a status, no search types and no errors.
		/// </summary>
		public GetSearchTypesResult(StatusCodes status)
			: this(status, null, null)
		{
		}

		public GetSearchTypesResult(StatusCodes status, IEnumerable<string>? errors)
			: this (status, null, errors)
		{				
		}

		
		/// <summary>
		/// Success form: Errors stays null.
		/// </summary>
		public GetSearchTypesResult(StatusCodes status, IEnumerable<SearchType>? search_types)
			: this (status, search_types, null)
		{				
		}
		
		
		/// <summary>
		/// The search types offered, a success (the form the SharePoint Online connector, 162, answers with).
		/// </summary>
		public GetSearchTypesResult(IEnumerable<SearchType>? search_types)
			: this (StatusCodes.Success, search_types, null)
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

		/// <summary>
		/// Which search type is offered under which browsed nodes (by the parent's global id).
		/// </summary>
		public IEnumerable<SearchTypeMapping>? SearchTypeMapping { get; set; }			
	}
}
