/*
 * Lists the fields for SearchContractPartyListAsync: ten members named after IContractPartyDetails
 * properties, valued 0 to 9, then five aliases.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum ContractPartySearchFields
    {
        ContractNumber,
        ContractSystem,
        Description,
        MoreInformation,
        Party,
        PartySystem,
        StatusCode,
        StatusDescription,
        SupplierAccountInternal,
        SupplierLedgerCode,
        /// <summary>
        /// Each alias takes its target's number; for example, PartyName equals Description (2), so
        /// the two are one value at run time and ToString may print either name.
        /// </summary>
        PartyName = Description,
        PartyPayeeName = MoreInformation,
        PartyPayeeCode = Party,
        Status = StatusCode,
        PartyLedgerCode = SupplierLedgerCode
    }
}
