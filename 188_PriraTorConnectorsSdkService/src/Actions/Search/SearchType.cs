using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Search
{
	/// <summary>
	/// A search type offered by a connector, together with the fields it can be filtered on.
	/// </summary>
	public class SearchType
	{
		public List<SearchField> Fields { get; } = new ();

		/// <summary>
		/// Id and Name are get-only, so this form leaves them null for good.
		/// </summary>
		public SearchType()
		{
		}
		
		public SearchType(string id, string name, IEnumerable<SearchField>? fields = null)
		{
			Id = id;
			Name = name;
			Fields.AddRange(fields ?? Array.Empty<SearchField>());
		}		

		/// <summary>
		/// Node type ID.
		/// </summary>
		public string? Id { get; protected init; }

		/// <summary>
		/// A descriptive name for the search node type.
		/// </summary>
		public string? Name { get; protected init; }
	}
}
