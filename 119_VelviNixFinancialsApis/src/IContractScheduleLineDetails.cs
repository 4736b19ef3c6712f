/*
 * Holds one contract schedule line from SearchContractScheduleLineListAsync as read-only
 * properties, which ContractScheduleLineSearchFields mirrors name for name and in the same order.
 * Every money figure (outstanding invoice, schedule, unit, claim and invoice) comes as an
 * inclusive and exclusive pair, and LineType and LineTypeCode are separate strings.
 */
namespace VelviNix.FinancialsApis
{
    public interface IContractScheduleLineDetails
    {
        string ContractSystem { get; }

        string ContractNumber { get; }

        int ContractVersion { get; }

        int ContractScheduleNumber { get; }

        int ContractScheduleLineNumber { get; }

        string Description { get; }

        string Reference { get; }

        string Status { get; }

        string RateCode { get; }

        decimal OutstandingInvoiceAmountInclusive { get; }

        decimal OutstandingInvoiceAmountExclusive { get; }

        decimal ScheduleAmountInclusive { get; }

        decimal ScheduleAmountExclusive { get; }

        decimal UnitAmountInclusive { get; }

        decimal UnitAmountExclusive { get; }

        decimal ClaimAmountInclusive { get; }

        decimal ClaimAmountExclusive { get; }

        decimal InvoiceAmountInclusive { get; }

        decimal InvoiceAmountExclusive { get; }

        string LineType { get; }

        string LineTypeCode { get; }
    }
}
