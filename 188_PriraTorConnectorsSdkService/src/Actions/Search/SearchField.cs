using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Search
{
	/// <summary>
	/// One searchable field of a search type and the filter operators it accepts.
	/// </summary>
	public class SearchField
	{
		/// <summary>
		/// Get-only, so the list is only filled through the constructor or by adding to it.
		/// </summary>
		public List<FilterOperators> Operators { get; } = new();

		public SearchField()
		{
		}

		public SearchField(string id, string name, IEnumerable<FilterOperators>? operators = null, string? default_value = null)
		{
			Id = id;
			Name = name;
			// A null operators argument leaves the list empty instead of null.
			Operators.AddRange(operators ?? Array.Empty<FilterOperators>());
			DefaultValue = default_value;
		}

		/// <summary>
		/// The form the QuabeVex Content Manager connector (221) names its operators in (supportedOperators); the same
		/// field as the form above.
		/// </summary>
		public SearchField(string id, string name, IEnumerable<FilterOperators>? supportedOperators)
			: this(id, name, supportedOperators, null)
		{
		}

		/// <summary>
		/// The form the Therefore connector (141) gives its fields in: one operator.
		/// </summary>
		public SearchField(string id, string name, FilterOperators filter_operator)
			: this(id, name, new[] { filter_operator })
		{
		}

		/// <summary>
		/// Property ID.
		/// </summary>
		public string? Id { get; set; }

		/// <summary>
		/// Display name for property.
		/// </summary>
		public string? Name { get; set; }

		/// <summary>
		/// Default filter value, if any.
		/// </summary>
		public string? DefaultValue { get; set; }
	}
}
