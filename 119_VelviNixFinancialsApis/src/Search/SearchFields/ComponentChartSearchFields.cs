/*
 * Lists the fields a component chart search can filter on, one per IComponentChartDetails
 * property, valued 0 to 5 in order.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum ComponentChartSearchFields
    {
        Account,
        AccountName,
        AccountName2,
        ChartName,
        DataEntryStatusCode,
        ShortName
    }
}
