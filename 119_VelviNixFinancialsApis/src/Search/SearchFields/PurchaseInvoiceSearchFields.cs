/*
 * Lists the fields for SearchPurchaseInvoiceListAsync, valued 0 to 6; InvoiceAmount is an alias
 * equal to Amount (6), not an eighth field.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum PurchaseInvoiceSearchFields
    {
        DocumentRegister,
        DocumentReference,
        DocumentStatus,
        DocumentDate,
        SupplierAccountNumber,
        SupplierLedgerName,
        Amount,
        InvoiceAmount = Amount
    }
}
