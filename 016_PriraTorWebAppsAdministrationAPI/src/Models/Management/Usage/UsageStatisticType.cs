/*
 * Time windows for usage statistics: rolling periods such as Last24Hours, or calendar periods such
 * as ThisMonth.
 */
namespace PriraTor.WebApps.Administration.API.Models.Management.Usage;

public enum UsageStatisticType 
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
