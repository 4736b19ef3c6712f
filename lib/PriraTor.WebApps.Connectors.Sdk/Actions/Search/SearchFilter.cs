namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
	/// <summary>
	/// One condition in a search query: a field, an operator and an optional value.
	/// </summary>
	public class SearchFilter
	{
		public SearchFilter()
		{
		}

		/// <summary>
		/// Value may be null for operators that need no comparison value.
		/// </summary>
		public SearchFilter(string field_id, FilterOperators @operator, string? value = null)
		{
			FieldId = field_id;
			Operator = @operator;
			Value = value;
		}

		/// <summary>
		/// Name of the field to use for filtering.
		/// </summary>
		public string? FieldId { get; set; }

		/// <summary>
		/// Filter operator type.
		/// </summary>
		public FilterOperators Operator { get; set; }

		/// <summary>
		/// Optional value to use for filtering.
		/// </summary>
		public string? Value { get; set; }

		/// <summary>The searched text under the name the Financial Edge NXT connector (249) reads: the Value.</summary>
		public string? Term { get => Value; set => Value = value; }
	}
}
