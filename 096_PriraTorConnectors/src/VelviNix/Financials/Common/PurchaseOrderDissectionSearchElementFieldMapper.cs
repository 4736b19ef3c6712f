/*
 * Translates a search field name given as text into the matching
 * PurchaseOrderDissectionSearchFields value, for use wherever an ISearchElementFieldMapper of that
 * field type is expected. Names match regardless of casing, and unknown or blank names raise
 * ArgumentOutOfRangeException.
 */
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal sealed class PurchaseOrderDissectionSearchElementFieldMapper : ISearchElementFieldMapper<PurchaseOrderDissectionSearchFields>
{
    public PurchaseOrderDissectionSearchFields Map(string field_name)
    {
        PurchaseOrderDissectionSearchFields p;
        // Lower-casing first lets any casing match. For example, "FundAccountNumber" becomes
        // "fundaccountnumber" and maps to FundAccount, whose enum name differs from the text key.
        // The null-conditional operator stops a null name from throwing NullReferenceException, so
        // it reaches the null case instead.
        switch (field_name?.ToLower())
        {
            case "accountnumber": p = PurchaseOrderDissectionSearchFields.AccountNumber; break;
            case "amountexclusive": p = PurchaseOrderDissectionSearchFields.AmountExclusive; break;
            case "amountinclusive": p = PurchaseOrderDissectionSearchFields.AmountInclusive; break;
            case "fundaccountnumber": p = PurchaseOrderDissectionSearchFields.FundAccount; break;
            case "fundledgername": p = PurchaseOrderDissectionSearchFields.FundLedgerName; break;
            case "gstamount": p = PurchaseOrderDissectionSearchFields.GSTAmount; break;
            case "gstcode": p = PurchaseOrderDissectionSearchFields.GSTCode; break;
            case "ledgercode": p = PurchaseOrderDissectionSearchFields.LedgerCode; break;
            case "ledgername": p = PurchaseOrderDissectionSearchFields.LedgerName; break;
            case "linenumber": p = PurchaseOrderDissectionSearchFields.LineNumber; break;
            case "ordernumber": p = PurchaseOrderDissectionSearchFields.OrderNumber; break;
            case "purchasesystem": p = PurchaseOrderDissectionSearchFields.PurchaseSystem; break;
            case "resourcecode": p = PurchaseOrderDissectionSearchFields.ResourceCode; break;
            case "resourcegroup": p = PurchaseOrderDissectionSearchFields.ResourceGroup; break;
            case null:
            // Null and empty names throw with a blank-field message; a name of only spaces is not
            // caught here and falls through to the default case.
            case "": throw new ArgumentOutOfRangeException("Purchase order dissection search field is blank");
            default: throw new ArgumentOutOfRangeException("Purchase order dissection search field " + field_name + " is not recognised");
        }
        return p;
    }
}
