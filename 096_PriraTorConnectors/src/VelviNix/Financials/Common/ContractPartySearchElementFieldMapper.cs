/*
 * Maps a field name from a parsed contract party filter expression to a ContractPartySearchFields
 * value, ignoring case. Several names map to members with different names: for example,
 * "description" maps to PartyName and "party" maps to PartyPayeeCode.
 */
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal sealed class ContractPartySearchElementFieldMapper : ISearchElementFieldMapper<SearchFields.ContractPartySearchFields>
{
    /// <summary>
    /// "SupplierLedgerCode" is lowercased to "supplierledgercode" and returns PartyLedgerCode. A
    /// null, empty or unknown name throws ArgumentOutOfRangeException.
    /// </summary>
    public SearchFields.ContractPartySearchFields Map(string field_name)
    {
        // The ?. operator gives null when field_name is null, and the null arm catches it. Without
        // that arm the switch would fall to the unrecognised-name case.
        return field_name?.ToLower() switch
        {
            "contractnumber" => SearchFields.ContractPartySearchFields.ContractNumber,
            "contractsystem" => SearchFields.ContractPartySearchFields.ContractSystem,
            "description" => SearchFields.ContractPartySearchFields.PartyName,
            "moreinformation" => SearchFields.ContractPartySearchFields.PartyPayeeName,
            "party" => SearchFields.ContractPartySearchFields.PartyPayeeCode,
            "partysystem" => SearchFields.ContractPartySearchFields.PartySystem,
            "statuscode" => SearchFields.ContractPartySearchFields.Status,
            "statusdescription" => SearchFields.ContractPartySearchFields.StatusDescription,
            "supplieraccountinternal" => SearchFields.ContractPartySearchFields.SupplierAccountInternal,
            "supplierledgercode" => SearchFields.ContractPartySearchFields.PartyLedgerCode,
            null => throw new ArgumentOutOfRangeException("Contract party search field is blank"),
            "" => throw new ArgumentOutOfRangeException("Contract party search field is blank"),
            _ => throw new ArgumentOutOfRangeException(
                $"Contract party search field {field_name} is not recognised")
        };
    }   
}    
