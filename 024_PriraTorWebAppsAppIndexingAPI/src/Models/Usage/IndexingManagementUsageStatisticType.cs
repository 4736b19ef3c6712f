/*
 * Time windows for usage statistics; Last24Hours is 0, so an omitted value selects it.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models.Usage;

public enum IndexingManagementUsageStatisticType
{
    Last24Hours,
    LastWeek,
    LastMonth,
    Last3Months,
    LastYear,
    Today,
    ThisWeek,
    ThisMonth,
    ThisYear
}
