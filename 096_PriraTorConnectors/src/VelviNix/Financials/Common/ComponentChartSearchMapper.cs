/*
 * Builds search expressions for component chart lookups by turning free-text field names and
 * option values into typed search elements. The field mapper resolves names in a parsed filter
 * expression to ComponentChartSearchFields. ComponentChartSearchMapper joins two parts with And:
 * the parsed filter expression, if one is asked for and present, and the options' individual field
 * values. Those field values are first combined among themselves with the options' own
 * LogicalOperator. Both the parser and the element mapper are per-instance fields reused on every
 * call.
 */
using System;
using System.Collections.Generic;

using PriraTor.Connectors.Shared.Search.Parsing;

using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common
{
    /// <summary>
    /// Resolves the field names found in a parsed filter expression, ignoring case, so
    /// "AccountName", "ACCOUNTNAME" and "accountname" all give
    /// ComponentChartSearchFields.AccountName.
    /// </summary>
    internal class ComponentChartSearchElementFieldMapper : ISearchElementFieldMapper<ComponentChartSearchFields>
    {
        public ComponentChartSearchFields Map(string field_name)
        {
            // The null-conditional ToLower lets a null name reach the switch as null, so null and
            // empty both hit the "blank" case instead of throwing a NullReferenceException.
            switch (field_name?.ToLower())
            {
                case "account": return ComponentChartSearchFields.Account;
                case "accountname": return ComponentChartSearchFields.AccountName;
                case "accountname2": return ComponentChartSearchFields.AccountName2;
                case "chartname": return ComponentChartSearchFields.ChartName;
                case "dataentrystatuscode": return ComponentChartSearchFields.DataEntryStatusCode;
                case "shortname": return ComponentChartSearchFields.ShortName;
                case null:
                case "": throw new ArgumentOutOfRangeException($"Component Chart Search field is blank");
            }

            // Any name with no matching case, such as "accountcode", falls through the switch to
            // this line, so unknown fields fail rather than being dropped silently.
            throw new ArgumentOutOfRangeException($"Component Chart Search field " + field_name + " is not recognised");
        }
    }

    /// <summary>
    /// Input to ComponentChartSearchMapper.Map: each non-empty field value becomes an Infix
    /// condition, and null and empty strings are treated the same and left out.
    /// </summary>
    public record ComponentChartSearchOptions
    {
        /// <summary>
        /// The raw filter expression typically provided by the FilterExpression
        /// user setting
        /// </summary>
        public string? FilterExpression { get; init; }

        /// <summary>
        /// Whether to use the raw filter expression in the search window too.
        /// </summary>
        public bool UseFilterExpressionInSearchWindow { get; init; }

        /// <summary>
        /// Account
        /// </summary>
        public string? Account { get; init; }

        /// <summary>
        /// Account description
        /// </summary>
        public string? AccountName { get; init; }

        /// <summary>
        /// Account alternative description
        /// </summary>
        public string? AccountName2 { get; init; }

        /// <summary>
        /// Chart name
        /// </summary>
        public string? ChartName { get; init; }

        /// <summary>
        /// Status code of the component chart
        /// </summary>
        public string? DataEntryStatusCode { get; init; }

        /// <summary>
        /// Search value that applies % as an Infix to the where clause
        /// </summary>
        public string? ShortName { get; init; }

        /// <summary>
        /// Joins only the per-field conditions built from this record; the filter expression is
        /// always joined to that group with And, whatever this is set to.
        /// </summary>
        public LogicalOperators LogicalOperator { get; init; }
    }

    public class ComponentChartSearchMapper
    {
        private readonly SearchParser _searchParser = new SearchParser();
        /// <summary>
        /// Wraps the field mapper above, so names in a parsed filter expression are resolved
        /// through its switch and unknown names raise ArgumentOutOfRangeException while mapping.
        /// </summary>
        private readonly SearchElementMapper<ComponentChartSearchFields> _searchElementMapper = new SearchElementMapper<ComponentChartSearchFields>(new ComponentChartSearchElementFieldMapper());

        /// <summary>The form the searches call: the filter expression is used.</summary>
        public ISearchElement<ComponentChartSearchFields> Map(ComponentChartSearchOptions search_params) => Map(search_params, true);
        /// <summary>
        /// Passing false skips FilterExpression even when it is set, leaving only the per-field
        /// conditions.
        /// </summary>
        public ISearchElement<ComponentChartSearchFields> Map(ComponentChartSearchOptions search_params, bool use_filter_expression)
        {
            var searchElements = new List<ISearchElement<ComponentChartSearchFields>>();

            // if configured to use the filter expression in the search window
            // then sets it as the initial part of the search expression
            if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
            {
                var result = _searchParser.Parse(search_params.FilterExpression);
                // Turns the parser's generic result into typed elements; a field name the mapper
                // does not know throws here, before any field conditions are built.
                var expression = _searchElementMapper.Map(result);
                searchElements.Add(expression);
            }

            // attaches all search fields with any filter expression
            var searchExpression = MapPredefinedSearchFields(search_params);
            // Keeps a null result out of the array handed to Reduce, leaving only the
            // filter-expression part in that case.
            if (searchExpression != null)
            {
                searchElements.Add(searchExpression);
            }

            // For example, FilterExpression set with Account "100" and ChartName "GL" under Or
            // gives (parsed filter) And (Account infix "100" Or ChartName infix "GL").
            return SearchBuilder.Reduce<ComponentChartSearchFields>(LogicalOperators.And, searchElements.ToArray());
        }

        /// <summary>
        /// Checks the six fields in a fixed order (Account, AccountName, AccountName2, ChartName,
        /// DataEntryStatusCode, ShortName) and adds one Infix condition for each that is non-empty,
        /// so the array order follows that sequence, not the order in which values were set.
        /// </summary>
        private static ISearchElement<ComponentChartSearchFields> MapPredefinedSearchFields(ComponentChartSearchOptions search_params)
        {
            var searchElements = new List<ISearchElement<ComponentChartSearchFields>>();

            if (!string.IsNullOrEmpty(search_params.Account))
            {
                searchElements.Add(new SearchCondition<ComponentChartSearchFields>
                {
                    Field = ComponentChartSearchFields.Account,
                    Operator = SearchOperators.Infix,
                    Value = search_params.Account
                });
            }

            if (!string.IsNullOrEmpty(search_params.AccountName))
            {
                searchElements.Add(new SearchCondition<ComponentChartSearchFields>
                {
                    Field = ComponentChartSearchFields.AccountName,
                    Operator = SearchOperators.Infix,
                    Value = search_params.AccountName
                });
            }

            if (!string.IsNullOrEmpty(search_params.AccountName2))
            {
                searchElements.Add(new SearchCondition<ComponentChartSearchFields>
                {
                    Field = ComponentChartSearchFields.AccountName2,
                    Operator = SearchOperators.Infix,
                    Value = search_params.AccountName2
                });
            }

            if (!string.IsNullOrEmpty(search_params.ChartName))
            {
                searchElements.Add(new SearchCondition<ComponentChartSearchFields>
                {
                    Field = ComponentChartSearchFields.ChartName,
                    Operator = SearchOperators.Infix,
                    Value = search_params.ChartName
                });
            }

            if (!string.IsNullOrEmpty(search_params.DataEntryStatusCode))
            {
                searchElements.Add(new SearchCondition<ComponentChartSearchFields>
                {
                    Field = ComponentChartSearchFields.DataEntryStatusCode,
                    Operator = SearchOperators.Infix,
                    Value = search_params.DataEntryStatusCode
                });
            }

            if (!string.IsNullOrEmpty(search_params.ShortName))
            {
                searchElements.Add(new SearchCondition<ComponentChartSearchFields>
                {
                    Field = ComponentChartSearchFields.ShortName,
                    Operator = SearchOperators.Infix,
                    Value = search_params.ShortName
                });
            }

            // The options' LogicalOperator decides whether the field conditions must all match or
            // any one may; an empty array is passed to Reduce as it stands.
            return SearchBuilder.Reduce<ComponentChartSearchFields>(search_params.LogicalOperator, searchElements.ToArray());
        }
    }
}
