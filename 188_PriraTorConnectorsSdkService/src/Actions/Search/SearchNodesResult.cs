using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Search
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
		public SearchNodesResult(StatusCodes status, string? error)
			: this(status, null, null, [error!])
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

		/// <summary>
		/// The form the QuabeVex Content Manager connector (221) starts an empty result in (new() is a new list); it
		/// takes precedence only where the forms above would be ambiguous.
		/// </summary>
		[System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		public SearchNodesResult(StatusCodes status, List<ISearchNode>? nodes)
			: this(status, null, nodes, null)
		{
		}

		public SearchNodesResult(StatusCodes status, IEnumerable<NodeProperty>? display_properties, IEnumerable<ISearchNode>? nodes)
			: this(status, display_properties, nodes, null)
		{				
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
	}
}
