/*
 * Resolves contract claim search field names from parsed filter expressions to
 * ContractClaimSearchFields, ignoring case, and rejects blank or unknown names with
 * ArgumentOutOfRangeException.
 */
using System;

using PriraTor.Connectors.Shared.Search.Parsing;

using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common
{
    sealed class ContractClaimSearchElementFieldMapper : ISearchElementFieldMapper<ContractClaimSearchFields>
    {
        public ContractClaimSearchFields Map(string field_name)
        {
            // Names are lowered before matching, so "ClaimDate" and "CLAIMDATE" both map to
            // ClaimDate; a null name stays null and reaches the blank case.
            switch (field_name?.ToLower())
            {
                case "claimamountexclusive": return ContractClaimSearchFields.ClaimAmountExclusive;
                case "claimamountinclusive": return ContractClaimSearchFields.ClaimAmountInclusive;
                case "claimdate": return ContractClaimSearchFields.ClaimDate;
                case "claimdescription": return ContractClaimSearchFields.ClaimDescription;
                case "claimnumber": return ContractClaimSearchFields.ClaimNumber;
                case "claimreference": return ContractClaimSearchFields.ClaimReference;
                case "contractnumber": return ContractClaimSearchFields.ContractNumber;
                case "contractsystem": return ContractClaimSearchFields.ContractSystem;
                case "statusdescription": return ContractClaimSearchFields.StatusDescription;
                // Null and empty names share one message, kept apart from the unrecognised-name
                // error thrown after the switch.
                case null:
                case "": throw new ArgumentOutOfRangeException($"Contract claim search field is blank");
            }

            // Reached by any name with no case, for example "claimstatus".
            throw new ArgumentOutOfRangeException($"Contract claim search field " + field_name + " is not recognised");
        }
    }
}
