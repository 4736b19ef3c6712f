/*
 * Builds one SDK search element for a supplier lookup by combining an optional text filter
 * expression with conditions taken from individual option fields. When enabled and non-empty, the
 * filter expression is parsed by SearchParser and then converted by SearchElementMapper. The
 * per-field conditions come from MapPredefinedSearchFields. The two parts are then joined with And
 * through SearchBuilder.Reduce. The parser and element mapper are held per instance and reused on
 * every call.
 */
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using VelviNix.FinancialsApis.Search.Standard.Operators;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// takes SupplierSearchOptions from either an integration or config mapping and converts it to a
/// supplier search element that the Financials SDK can use.
/// </summary>
public class SupplierSearchMapper
{
    /// <summary>
    /// Turns a parsed expression tree into supplier search elements; the
    /// SupplierSearchElementFieldMapper it is built with supplies the supplier-specific field
    /// handling.
    /// </summary>
    private readonly SearchElementMapper<SupplierSearchFields> _searchElementMapper = new(new SupplierSearchElementFieldMapper());
    private readonly SearchParser _searchParser = new();

    /// <summary>The form the searches call: the filter expression is used.</summary>
    public ISearchElement<SupplierSearchFields> Map(SupplierSearchOptions search_params) => Map(search_params, true);
    /// <summary>
    /// This maps the given SupplierSearchOptions to a search element that the SDK can use for a Supplier search.
    /// </summary>
    /// <param name="search_params">this is the SupplierSearchOptions you want to use to generate the search element</param>
    /// <param name="use_filter_expression">if false do not use filter_expression will only use individual fields</param>
    /// <returns></returns>
    public ISearchElement<SupplierSearchFields> Map(SupplierSearchOptions search_params, bool use_filter_expression)
    {
        // Holds at most two parts: the mapped filter expression and the block of predefined field
        // conditions.
        var conditions = new List<ISearchElement<SupplierSearchFields>>();

        // A false flag and a null or empty expression both skip parsing, so the result then rests
        // only on the individual fields. search_params must not be null, since both this path and
        // MapPredefinedSearchFields read its properties.
        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
        {
            var expression = _searchParser.Parse(search_params.FilterExpression);

            var element = _searchElementMapper.Map(expression);

            conditions.Add(element);

        }
        // Runs whether or not an expression was used, so individual fields always narrow the
        // search alongside any expression.
        var search_elements = MapPredefinedSearchFields(search_params);
        // The helper's return type allows null, and a null result is left out rather than added to
        // the list.
        if (search_elements != null)
        {
            conditions.Add(search_elements);
        }

        // The expression and the field block are always joined with And, whatever LogicalOperator
        // says. For example, expression E plus BankAccountNumber "123" and PostCode "AB1" with
        // LogicalOperator Or gives E And (BankAccount = "123" Or PostCode = "AB1").
        return SearchBuilder.Reduce<SupplierSearchFields>(LogicalOperators.And,conditions.ToArray());
    }

    /// <summary>
    /// Each option that is null or an empty string is treated as absent and adds no condition. Each
    /// non-empty option adds exactly one condition on its matching supplier field.
    /// </summary>
    private static ISearchElement<SupplierSearchFields>? MapPredefinedSearchFields(SupplierSearchOptions search_params)
    {
        // Conditions are added in a fixed field order, which sets the order of the operands passed
        // to Reduce.
        var conditions = new List<ISearchElement<SupplierSearchFields>>();
        if (!string.IsNullOrEmpty(search_params.BusinessRegistrationNumber))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.BusinessRegisterNumber,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.BusinessRegistrationNumber,
                           });
        }

        if (!string.IsNullOrEmpty(search_params.BusinessRegistrationNumber2))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.BusinessRegisterNumber2,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.BusinessRegistrationNumber2,
                           });
        }

        if (!string.IsNullOrEmpty(search_params.BankAccountNumber))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.BankAccount,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.BankAccountNumber,
                           });
        }

        if (!string.IsNullOrEmpty(search_params.ChartName))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.ChartName,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.ChartName,
                           });
        }

        if (!string.IsNullOrEmpty(search_params.ChartType))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.ChartType,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.ChartType,
                           });
        }

        if (!string.IsNullOrEmpty(search_params.PostCode))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.PostCode,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.PostCode,
                           });
        }

        if (!string.IsNullOrEmpty(search_params.Status))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.Status,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.Status,
                           });
        }

        // SupplierName is the only option matched with Contains rather than EqualTo, and it
        // targets the Description field. As a result, a partial name such as "Acme" can match a
        // longer description.
        if (!string.IsNullOrEmpty(search_params.SupplierName))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.Description,
                               Operator = SearchOperators.Contains,
                               Value    = search_params.SupplierName,
                           });
        }

        if (!string.IsNullOrEmpty(search_params.SupplierAccountNumber))
        {
            conditions.Add(new SearchCondition<SupplierSearchFields>
                           {
                               Field    = SupplierSearchFields.AccountNumberInternal,
                               Operator = SearchOperators.EqualTo,
                               Value    = search_params.SupplierAccountNumber,
                           });
        }

        // LogicalOperator from the options applies only among the field conditions built here. It
        // does not apply to how this block is combined with the filter expression.
        return SearchBuilder.Reduce<SupplierSearchFields>(search_params.LogicalOperator, conditions.ToArray());
    }
}
