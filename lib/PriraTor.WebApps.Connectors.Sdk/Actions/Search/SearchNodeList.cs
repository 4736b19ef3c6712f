using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
	/// <summary>
	/// List of search nodes with a shortcut that builds and appends a node in one call.
	/// </summary>
	public class SearchNodeList : List<ISearchNode>
	{
		/// <summary>
		/// Returns the added node so callers can set further members on it.
		/// </summary>
		public ISearchNode Add(string id, string name, bool is_container = false, bool has_children = false, string? parent_id = null, string? parent_name = null)
		{
			var node = new SearchNode
			{
				Id = id,
				Name = name,
				IsContainer = is_container,
				HasChildren = has_children,
				ParentId = parent_id,
				ParentName = parent_name
			};

			Add(node);
			return node;
		}
	}
}
