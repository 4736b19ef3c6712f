/*
 * Holds one contract schedule from SearchContractScheduleListAsync as read-only properties, each
 * with a ContractScheduleSearchFields member of the same name. Money comes as exclusive and
 * inclusive pairs for both the schedule and the outstanding invoice amount.
 */
namespace VelviNix.FinancialsApis
{
    public interface IContractScheduleDetails
    {
        string ContractNumber { get; }

        int ContractSchedule { get; }

        string ContractSystem { get; }

        int ContractVersion { get; }

        string MoreInformation { get; }

        decimal OutstandingInvoiceAmountExclusive { get; }

        decimal OutstandingInvoiceAmountInclusive { get; }

        string Party { get; }

        string PartySystem { get; }

        decimal ScheduleAmountExclusive { get; }

        decimal ScheduleAmountInclusive { get; }

        string ScheduleType { get; }

        string StatusCode { get; }

        string StatusDescription { get; }
    }
}
