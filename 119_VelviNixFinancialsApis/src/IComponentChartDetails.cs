/*
 * Holds one component chart row from SearchComponentChartListAsync, and its six properties match
 * ComponentChartSearchFields by name.
 */
namespace VelviNix.FinancialsApis
{
    public interface IComponentChartDetails
    {
        string Account { get; set; }

        string AccountName { get; set; }

        string AccountName2 { get; set; }

        string ChartName { get; set; }

        string DataEntryStatusCode { get; set; }

        string ShortName { get; set; }
    }
}
