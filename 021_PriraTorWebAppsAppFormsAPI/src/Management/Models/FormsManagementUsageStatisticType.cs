/*
 * Time windows for usage statistics, numbered upward from zero in the order listed.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public enum FormsManagementUsageStatisticType
    {
        Last24Hours = 0,
        LastWeek,
        LastMonth,
        Last3Months,
        LastYear,
        Today,
        ThisWeek,
        ThisMonth,
        ThisYear
    }
}
