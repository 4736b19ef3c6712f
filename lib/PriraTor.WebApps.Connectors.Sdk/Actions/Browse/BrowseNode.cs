/*
 * Holds one browse result as settable properties whose defaults keep every string non-null, so a
 * connector fills in only what its system knows.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Browse
{
	/// <summary>
	/// A node returned by a browse action; Properties starts empty.
	/// </summary>
	public class BrowseNode : IBrowseNode
	{
		public string Id { get; set; } = string.Empty;
		public string Name { get; set; } = string.Empty;
		/// <summary>
		/// True by default, unlike the other flags, so a node is selectable unless the connector
		/// clears this.
		/// </summary>
		public bool CanSelect { get; set; } = true;
		public bool IsContainer { get; set; }
		public bool HasChildren { get; set; }
		public string ParentId { get; set; } = string.Empty;
		public string ParentName { get; set; } = string.Empty;
		public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
	}
}
