using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Browse
{
	/// <summary>
	/// Result of listing the child nodes under a browse node.
	/// </summary>
	public class GetChildrenResult : ActionResult
	{
		public GetChildrenResult()
		{				
		}

		
		/// <summary>
		/// A single error is always wrapped in a one-element array; DisplayProperties and Children
		/// stay null.
		/// </summary>
		public GetChildrenResult(StatusCodes status, string? error)
			: this(status, null, null, [error!])
		{				
		}

		public GetChildrenResult(StatusCodes status, IEnumerable<string>? errors)
			: this(status, null, null, errors)
		{				
		}


		/// <summary>
		/// Success form without extra columns: DisplayProperties stays null.
		/// </summary>
		public GetChildrenResult(StatusCodes status, IEnumerable<IBrowseNode>? children)
			: this(status, null, children, null)
		{				
		}

		public GetChildrenResult(StatusCodes status, IEnumerable<NodeProperty>? display_properties, IEnumerable<IBrowseNode>? children)
			: this(status, display_properties, children, null)
		{				
		}

		/// <summary>
		/// All other constructors end here; members left null mean "not supplied".
		/// </summary>
		public GetChildrenResult(StatusCodes status, IEnumerable<NodeProperty>? display_properties, IEnumerable<IBrowseNode>? children, IEnumerable<string>? errors)
		{
			Status = status;
			DisplayProperties = display_properties;
			Children = children;
			Errors = errors;
		}

		/// <summary>
		/// List of properties to be displayed alongside the base node Id and Name properties.
		/// </summary>		
		public IEnumerable<NodeProperty>? DisplayProperties { get; set; }

		/// <summary>
		/// Child nodes.
		/// </summary>		
		public IEnumerable<IBrowseNode>? Children { get; set; }
	}
}
