/*
 * Lists the fields for SearchContractListAsync, one per IContractDetails property, with two
 * aliases at the end.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum ContractSearchFields
    {
        AmountExclusive,
        AmountInclusive,
        ContractNumber,
        ContractSystem,
        Description,
        Narration,
        PaymentTerms,
        StatusCode,
        StatusDescription,
        /// <summary>
        /// System equals ContractSystem (3) and Status equals StatusCode (7), so each alias and its
        /// target are one value.
        /// </summary>
        System = ContractSystem,
        Status = StatusCode
    }
}
