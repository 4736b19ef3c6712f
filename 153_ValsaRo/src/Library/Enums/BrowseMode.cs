/*
 * Lists the actions a browse can perform: searches over vendors, purchase orders, jobs, contracts
 * and users; calculating a voucher date or an invoice amount; validating a voucher date, invoice
 * date, invoice number, invoice amount or purchase order, each validation paired with a member for
 * its error message; and fetching distributions or running a script. Each member carries a
 * FieldLabel whose Label is its display text.
 */
namespace ValsaRo.Library.Enums
{
    public enum BrowseMode
    {
        [FieldLabel("", "", "", Label = "Search Vendors")]
        SearchVendors,
        [FieldLabel("", "", "", Label = "Search Purchase Orders")]
        SearchPurchaseOrders,
        [FieldLabel("", "", "", Label = "Calculate Voucher Date")]
        CalculateVoucherDate,
        [FieldLabel("", "", "", Label = "Calculate Invoice Amount")]
        CalculateInvoiceAmount,
        [FieldLabel("", "", "", Label = "Validate Voucher Date")]
        ValidateVoucherDate,
        [FieldLabel("", "", "", Label = "Validate Voucher Date Error Message")]
        ValidateVoucherDateErrorMessage,
        [FieldLabel("", "", "", Label = "Validate Invoice Date")]
        ValidateInvoiceDate,
        [FieldLabel("", "", "", Label = "Validate Invoice Date Error Message")]
        ValidateInvoiceDateErrorMessage,
        [FieldLabel("", "", "", Label = "Validate Invoice Number")]
        ValidateInvoiceNumber,
        [FieldLabel("", "", "", Label = "Validate Invoice Number Error Message")]
        ValidateInvoiceNumberErrorMessage,
        [FieldLabel("", "", "", Label = "Validate Invoice Amount")]
        ValidateInvoiceAmount,
        [FieldLabel("", "", "", Label = "Validate Invoice Amount Error Message")]
        ValidateInvoiceAmountErrorMessage,
        [FieldLabel("", "", "", Label = "Validate Purchase Order")]
        ValidatePurchaseOrder,
        [FieldLabel("", "", "", Label = "Validate Purchase Order Error Message")]
        ValidatePurchaseOrderErrorMessage,
        [FieldLabel("", "", "", Label = "Get Distributions")]
        GetDistributions,
        [FieldLabel("", "", "", Label = "Run Script")]
        RunScript,
        [FieldLabel("", "", "", Label = "Search Jobs")]
        SearchJobs,
        [FieldLabel("", "", "", Label = "Search Contracts")]
        SearchContracts,
        /// <summary>
        /// SearchUsers is the last of nineteen members and has value 18. The values are implicit,
        /// so inserting a member earlier shifts this value and every later one, and any mode stored
        /// as an integer would then read back as a different mode.
        /// </summary>
        [FieldLabel("", "", "", Label = "Search Users")]
        SearchUsers
    }
}
