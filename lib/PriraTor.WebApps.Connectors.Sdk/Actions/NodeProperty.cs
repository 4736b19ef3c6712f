namespace PriraTor.WebApps.Connectors.Sdk.Actions
{
	/// <summary>
	/// Describes one extra column shown for browse or search nodes besides Id and Name.
	/// </summary>
	public class NodeProperty
	{
		/// <summary>
		/// Parameterless form for serializers; Id and DisplayName stay null until set.
		/// </summary>
		public NodeProperty()
		{
		}

		public NodeProperty(string id, string? display_name, NodePropertyTypes type = default)
		{
			Id = id;
			DisplayName = display_name;
			Type = type;
		}
		
		/// <summary>
		/// Property ID.
		/// </summary>
		public string? Id { get; set; }

		/// <summary>
		/// Display name for property.
		/// </summary>
		public string? DisplayName { get; set; }

		/// <summary>
		/// Return value type of the node property.
		/// </summary>
		public NodePropertyTypes Type { get; set; }

	}
}
