using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Browse
{
	/// <summary>
	/// List of browse nodes with a shortcut that builds and appends a node in one call.
	/// </summary>
	public class BrowseNodeList : List<IBrowseNode>
	{
		/// <summary>
		/// Nodes can be selected unless can_select is false; the node is returned so callers can
		/// set more on it.
		/// </summary>
		public IBrowseNode Add(string id, string name, bool is_container = false, bool has_children = false, string? parent_id = null, string? parent_name = null, bool can_select = true)
		{
			var node = new BrowseNode
			{
				Id = id,
				Name = name,
				IsContainer = is_container,
				HasChildren = has_children,
				ParentId = parent_id,
				ParentName = parent_name,
				CanSelect = can_select
			};

			Add(node);
			return node;
		}					
	}
}
