/*
 * Builds one selection code search from search options. It can join two parts with And: a
 * free-text filter expression, parsed and then mapped through the shared element mapper with the
 * selection code field mapper, and equality conditions built from the option fields that hold a
 * value. The filter expression is used only when the caller asks for it and it is non-empty. The
 * option conditions are joined by the options' own LogicalOperator. Errors from parsing or field
 * mapping pass up to the caller.
 */
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

public class SelectionCodeSearchMapper
{
	private readonly SearchElementMapper<SelectionCodeSearchFields> _searchElementMapper = new SearchElementMapper<SelectionCodeSearchFields>(new SelectionCodeSearchElementFieldMapper());

	private readonly SearchParser _searchParser = new SearchParser();

	/// <summary>
	/// use_filter_expression is taken as a parameter, so the caller decides whether
	/// FilterExpression applies, whatever the options record holds.
	/// </summary>
	public ISearchElement<SelectionCodeSearchFields> Map(SelectionCodeSearchOptions search_params, bool use_filter_expression)
	{
		List<ISearchElement<SelectionCodeSearchFields>> source = new List<ISearchElement<SelectionCodeSearchFields>>();
		if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
		{
			PriraTor.Connectors.Shared.Search.Parsing.ISearchElement search_element = _searchParser.Parse(search_params.FilterExpression);
			ISearchElement<SelectionCodeSearchFields> item = _searchElementMapper.Map(search_element);
			source.Add(item);
		}
		ISearchElement<SelectionCodeSearchFields> searchElement = MapPredefinedSearchFields(search_params);
		// The null check keeps a missing predefined result out of the list given to the final And
		// reduction.
		if (searchElement != null)
		{
			source.Add(searchElement);
		}
		return SearchBuilder.Reduce(LogicalOperators.And, source.ToArray());
	}

	/// <summary>
	/// The conditions are added in a fixed order: Description, SelectionCode, SelectionType,
	/// ShortDescription, StatusCode. With Description "Cash" and StatusCode "A" set, two Equals
	/// conditions go to Reduce, joined by LogicalOperator.
	/// </summary>
	private static ISearchElement<SelectionCodeSearchFields> MapPredefinedSearchFields(SelectionCodeSearchOptions search_params)
	{
		List<ISearchElement<SelectionCodeSearchFields>> source = new List<ISearchElement<SelectionCodeSearchFields>>();
		if (!string.IsNullOrEmpty(search_params.Description))
		{
			source.Add(new SearchCondition<SelectionCodeSearchFields>() {
				Field = SelectionCodeSearchFields.Description,
				Operator = SearchOperators.Equals,
				Value = search_params.Description
			});
		}
		if (!string.IsNullOrEmpty(search_params.SelectionCode))
		{
			source.Add(new SearchCondition<SelectionCodeSearchFields>() {
				Field = SelectionCodeSearchFields.SelectionCode,
				Operator = SearchOperators.Equals,
				Value = search_params.SelectionCode
			});
		}
		if (!string.IsNullOrEmpty(search_params.SelectionType))
		{
			source.Add(new SearchCondition<SelectionCodeSearchFields>() {
				Field = SelectionCodeSearchFields.SelectionType,
				Operator = SearchOperators.Equals,
				Value = search_params.SelectionType
			});
		}
		if (!string.IsNullOrEmpty(search_params.ShortDescription))
		{
			source.Add(new SearchCondition<SelectionCodeSearchFields>() {
				Field = SelectionCodeSearchFields.ShortDescription,
				Operator = SearchOperators.Equals,
				Value = search_params.ShortDescription
			});
		}
		if (!string.IsNullOrEmpty(search_params.StatusCode))
		{
			source.Add(new SearchCondition<SelectionCodeSearchFields>() {
				Field = SelectionCodeSearchFields.StatusCode,
				Operator = SearchOperators.Equals,
				Value = search_params.StatusCode
			});
		}
		return SearchBuilder.Reduce(search_params.LogicalOperator, source.ToArray());
	}
}
