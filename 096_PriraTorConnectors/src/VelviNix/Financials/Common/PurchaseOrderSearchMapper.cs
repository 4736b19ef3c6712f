/*
 * Builds one purchase order search element from the search options, adding a condition for each
 * field that holds text. The user's chosen operator joins those conditions.
 */
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

public class PurchaseOrderSearchMapper
{
    // Map each search condition into a list
    // Based on user selected AND/OR combine the search elements

    public ISearchElement<PurchaseOrderSearchFields> Map(PurchaseOrderSearchOptions search_params)
    {
        // The list keeps the order of the checks below, which becomes the order of elements inside
        // any grouping.
        var list = new List<ISearchElement<PurchaseOrderSearchFields>>();

        // Null and empty strings both count as unset, so an empty string adds no condition.
        if (!string.IsNullOrEmpty(search_params.PurchasingSystem))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.PurchasingSystem,
                Operator = SearchOperators.Equal,
                Value = search_params.PurchasingSystem
            });
        }

        // The order number is the only field matched with Contains, so "12" also matches an order
        // such as "A120". Every other field needs an exact match.
        if (!string.IsNullOrEmpty(search_params.PONumber))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.OrderNumber,
                Operator = SearchOperators.Contains,
                Value = search_params.PONumber
            });
        }

        if (!string.IsNullOrEmpty(search_params.POStatus))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.PurchaseOrderStatus,
                Operator = SearchOperators.Equal,
                Value = search_params.POStatus
            });
        }

        // The option is named SupplierAccountNumber, but it is matched against the SupplierNumber
        // field.
        if (!string.IsNullOrEmpty(search_params.SupplierAccountNumber))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.SupplierNumber,
                Operator = SearchOperators.Equal,
                Value = search_params.SupplierAccountNumber
            });
        }

        if (!string.IsNullOrEmpty(search_params.Reference1))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.Reference1,
                Operator = SearchOperators.Equal,
                Value = search_params.Reference1
            });
        }

        if (!string.IsNullOrEmpty(search_params.Reference2))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.Reference2,
                Operator = SearchOperators.Equal,
                Value = search_params.Reference2
            });
        }

        if (!string.IsNullOrEmpty(search_params.UserField1))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.UserField1,
                Operator = SearchOperators.Equal,
                Value = search_params.UserField1
            });
        }

        if (!string.IsNullOrEmpty(search_params.UserField2))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.UserField2,
                Operator = SearchOperators.Equal,
                Value = search_params.UserField2
            });
        }

        if (!string.IsNullOrEmpty(search_params.UserField3))
        {
            list.Add(new SearchCondition<PurchaseOrderSearchFields>()
            {
                Field = PurchaseOrderSearchFields.UserField3,
                Operator = SearchOperators.Equal,
                Value = search_params.UserField3
            });
        }

        // With no fields set this returns null, and with one field set it returns that condition
        // without a grouping. Example: a PONumber and a POStatus with Or give an OR grouping of
        // two conditions.
        return SearchBuilder.Reduce(search_params.LogicalOperator, list.ToArray());
    }
}
