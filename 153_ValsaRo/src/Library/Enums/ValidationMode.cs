/*
 * Targets a validation can check, with None as 0 and the default; BrowseMode's invoice-amount
 * validation has no counterpart here.
 */
namespace ValsaRo.Library.Enums
{
    public enum ValidationMode
    {
        [FieldLabel("", "", "", Label = "None")]
        None,
        [FieldLabel("", "", "", Label = "Voucher Date")]
        VoucherDate,
        [FieldLabel("", "", "", Label = "Invoice Date")]
        InvoiceDate,
        [FieldLabel("", "", "", Label = "Invoice Number")]
        InvoiceNumber,
        [FieldLabel("", "", "", Label = "Purchase Order")]
        PurchaseOrder
    }
}
