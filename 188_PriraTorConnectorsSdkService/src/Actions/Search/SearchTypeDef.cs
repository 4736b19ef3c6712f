namespace PriraTor.Connectors.Sdk.Service.Actions.Search
{
	/// <summary>
	/// Structured search type id: its segments joined by '/', e.g. search/folderitem/document.
	/// The ST_ constants are the segments the connectors use.
	/// </summary>
	public sealed record STID(params string[] Segments)
	{
		public const string ST_SEARCH = "search";
		public const string ST_FOLDER_ITEM = "folderitem";
		public const string ST_DOCUMENT = "document";
		public const string ST_MATTER = "matter";

		public override string ToString() => string.Join("/", Segments);

		public static implicit operator string(STID id) => id.ToString();

		public bool Equals(STID? other) => other is not null && ToString() == other.ToString();

		public override int GetHashCode() => ToString().GetHashCode();
	}

	/// <summary>
	/// A search type offered for nodes whose global id matches IdRegExp; ContainerSearchTypeId names
	/// the search type of the containers it is found in.
	/// </summary>
	public class SearchTypeDef : SearchType
	{
		private STID? _id;

		public new STID? Id
		{
			get => _id;
			init
			{
				_id = value;
				base.Id = value?.ToString();
			}
		}

		public new string? Name
		{
			get => base.Name;
			init => base.Name = value;
		}

		public string? IdRegExp { get; init; }

		public STID? ContainerSearchTypeId { get; init; }
	}

	/// <summary>
	/// Offers the child search type under every node whose global id matches ParentGlobalIdRegExp.
	/// </summary>
	public class SearchTypeMapping
	{
		public string? ParentGlobalIdRegExp { get; init; }

		public STID? ChildSearchTypeId { get; init; }
	}
}
