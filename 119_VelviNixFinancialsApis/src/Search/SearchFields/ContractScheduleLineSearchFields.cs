/*
 * Lists the fields for SearchContractScheduleLineListAsync, named and ordered exactly as the
 * IContractScheduleLineDetails properties, so ContractSystem is 0 and LineTypeCode is 20. Values
 * are implicit, so inserting a member mid-list shifts the number of every member after it.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum ContractScheduleLineSearchFields
    {
        ContractSystem,
        ContractNumber,
        ContractVersion,
        ContractScheduleNumber,
        ContractScheduleLineNumber,
        Description,
        Reference,
        Status,
        RateCode,
        OutstandingInvoiceAmountInclusive,
        OutstandingInvoiceAmountExclusive,
        ScheduleAmountInclusive,
        ScheduleAmountExclusive,
        UnitAmountInclusive,
        UnitAmountExclusive,
        ClaimAmountInclusive,
        ClaimAmountExclusive,
        InvoiceAmountInclusive,
        InvoiceAmountExclusive,
        LineType,
        LineTypeCode
    }
}
