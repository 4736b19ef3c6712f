/*
 * Lists the fields for SearchContractScheduleListAsync, one per IContractScheduleDetails property
 * in the same alphabetical order, valued 0 (ContractNumber) to 13 (StatusDescription).
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum ContractScheduleSearchFields
    {
        ContractNumber,
        ContractSchedule,
        ContractSystem,
        ContractVersion,
        MoreInformation,
        OutstandingInvoiceAmountExclusive,
        OutstandingInvoiceAmountInclusive,
        Party,
        PartySystem,
        ScheduleAmountExclusive,
        ScheduleAmountInclusive,
        ScheduleType,
        StatusCode,
        StatusDescription
    }
}
