/*
 * Lists four reset schedules, implicitly numbered 0 to 3 in declared order.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public enum ResetPeriod
    {
        Yearly,
        YearlyStart,
        Monthly,
        MonthyStart
    }
}
