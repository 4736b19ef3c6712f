/*
 * Lists the fields for SearchPurchaseOrderDissectionListAsync: fourteen alphabetical members
 * valued 0 to 13, one per IPurchaseOrderDissectionDetails property.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum PurchaseOrderDissectionSearchFields
    {
        AccountNumber,
        AmountExclusive,
        AmountInclusive,
        FundAccountNumber,
        FundLedgerName,
        GstAmount,
        GstCode,
        LedgerCode,
        LedgerName,
        LineNumber,
        OrderNumber,
        PurchaseSystem,
        ResourceCode,
        ResourceGroup,
        /// <summary>
        /// FundAccount equals FundAccountNumber (3), and GSTAmount and GSTCode are upper-case
        /// spellings equal to GstAmount (5) and GstCode (6).
        /// </summary>
        FundAccount = FundAccountNumber,
        GSTAmount = GstAmount,
        GSTCode = GstCode
    }
}
