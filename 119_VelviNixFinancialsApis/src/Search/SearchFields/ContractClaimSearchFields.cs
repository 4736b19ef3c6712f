/*
 * Lists the fields for SearchContractClaimListAsync, one per IContractClaimDetails property. They
 * are sorted alphabetically rather than in interface order, with values 0 to 8.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum ContractClaimSearchFields
    {
        ClaimAmountExclusive,
        ClaimAmountInclusive,
        ClaimDate,
        ClaimDescription,
        ClaimNumber,
        ClaimReference,
        ContractNumber,
        ContractSystem,
        StatusDescription
    }
}
