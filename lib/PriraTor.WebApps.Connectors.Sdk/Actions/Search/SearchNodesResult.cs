using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
	/// <summary>
	/// Result of running a search query against a connector.
	/// </summary>
	public class SearchNodesResult : ActionResult
	{
		public SearchNodesResult()
		{				
		}

		
		/// <summary>
		/// A single error is always wrapped in a one-element array; DisplayProperties and Nodes
		/// stay null.
		/// </summary>
		public SearchNodesResult(StatusCodes status_code, string? error_message)
			: this(status_code, null, null, [error_message!])
		{				
		}

		public SearchNodesResult(StatusCodes status, IEnumerable<string>? errors)
			: this(status, null, null, errors)
		{				
		}


		/// <summary>
		/// Success form without extra columns: DisplayProperties stays null.
		/// </summary>
		public SearchNodesResult(StatusCodes status, IEnumerable<ISearchNode>? nodes)
			: this(status, null, nodes, null)
		{				
		}

		public SearchNodesResult(StatusCodes status, IEnumerable<NodeProperty>? display_properties, IEnumerable<ISearchNode>? nodes)
			: this(status, display_properties, nodes, null)
		{				
		}

		/// <summary>
		/// Nodes found under the search's parameters (the Financial Edge NXT connector, 249).
		/// </summary>
		public SearchNodesResult(StatusCodes status, IEnumerable<ISearchNode>? nodes, SearchResultsParameter? parameters)
			: this(status, null, nodes, null)
		{
			Parameters = parameters;
		}

		/// <summary>
		/// Private so that every public form sets only the members that fit its case.
		/// </summary>
		private SearchNodesResult(StatusCodes status, IEnumerable<NodeProperty>? display_properties, IEnumerable<ISearchNode>? nodes, IEnumerable<string>? errors)
		{
			Status = status;
			DisplayProperties = display_properties;
			Nodes = nodes;
			Errors = errors;
		}

		/// <summary>
		/// List of properties to be displayed alongside the base node Id and Name properties.
		/// </summary>		
		public IEnumerable<NodeProperty>? DisplayProperties { get; set; }

		/// <summary>
		/// Nodes which matched the search filters.
		/// </summary>		
		public IEnumerable<ISearchNode>? Nodes { get; set; }

		/// <summary>
		/// The parameters the search ran with (the most results it asked for).
		/// </summary>
		public SearchResultsParameter? Parameters { get; set; }
	}
}
