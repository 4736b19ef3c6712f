namespace PriraTor.Connectors.Sdk.Service.Actions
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

		/// <summary>
		/// A text property (the form the ZalsaRen Affinity connector (124) uses).
		/// </summary>
		public NodeProperty(string id, string? display_name)
			: this(id, display_name, NodePropertyTypes.Text)
		{
		}

		public NodeProperty(string id, string? display_name, NodePropertyTypes type)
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
