/*
 * Translates a parsed search tree into a search tree typed by TField, walking it recursively. And
 * and Or groupings are rebuilt with each child mapped in turn. Each condition has its field name
 * resolved by the injected field mapper and its operator converted. Its value is passed over as
 * is. Any node or operator the code does not recognise throws NotSupportedException.
 */
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal class SearchElementMapper<TField>(ISearchElementFieldMapper<TField> field_mapper)
{
	private readonly ISearchElementFieldMapper<TField> _fieldMapper = field_mapper;

	public ISearchElement<TField> Map(PriraTor.Connectors.Shared.Search.Parsing.ISearchElement search_element)
	{
		return MapSearchObjects(search_element);
	}

	/// <summary>
	/// A null node also falls to the default arm, so it throws with an empty type name instead of
	/// returning null.
	/// </summary>
	private ISearchElement<TField> MapSearchObjects(PriraTor.Connectors.Shared.Search.Parsing.ISearchElement search_object) => search_object switch {
		AndSearchGrouping and_search_grouping => MapAndGrouping(and_search_grouping), 
		OrSearchGrouping or_search_grouping => MapOrGrouping(or_search_grouping), 
		SearchCondition search_condition => MapSearchCondition(search_condition), 
		_ => throw new NotSupportedException("Unsupported search object type " + search_object?.GetType().Name), 
	};

	private ISearchElement<TField> MapAndGrouping(AndSearchGrouping and_search_grouping)
	{
		// Children are mapped eagerly by ToArray. An unsupported child anywhere below stops the
		// whole mapping with the exception.
		return new AndSearchGrouping<TField>(and_search_grouping.Select(MapSearchObjects).ToArray());
	}

	private ISearchElement<TField> MapOrGrouping(OrSearchGrouping or_search_grouping)
	{
		return new OrSearchGrouping<TField>(or_search_grouping.Select(MapSearchObjects).ToArray());
	}

	private SearchCondition<TField> MapSearchCondition(PriraTor.Connectors.Shared.Search.Parsing.SearchCondition search_condition)
	{
		return new SearchCondition<TField>() {
			Field = _fieldMapper.Map(search_condition.Field),
			Operator = MapSearchOperators(search_condition.Operator),
			Value = search_condition.Value
		};
	}

	/// <summary>
	/// Only five operators are translated. A parsed operator outside these throws rather than being
	/// dropped.
	/// </summary>
	private SearchOperators MapSearchOperators(SearchConditionOperator search_condition_operator)
	{
		return search_condition_operator switch {
			SearchConditionOperator.Equals => SearchOperators.Equals, 
			SearchConditionOperator.NotEquals => SearchOperators.NotEquals, 
			SearchConditionOperator.Contains => SearchOperators.Contains, 
			SearchConditionOperator.StartsWith => SearchOperators.StartsWith, 
			SearchConditionOperator.EndsWith => SearchOperators.EndsWith, 
			_ => throw new NotSupportedException($"{search_condition_operator} is not supported"), 
		};
	}
}
