/*
 * Static converters from upload field text to the Xero SDK's enum values for invoice and credit
 * note types, invoice statuses, and bank transaction types and statuses. Invoice and credit note
 * types accept both API codes and display names through a case-insensitive switch. The rest go
 * through Enum.TryParse. Null, blank or unknown text always throws ArgumentException.
 */
using System;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Library.Model;

/// <summary>
/// The names upload fields give invoice, credit note and bank transaction types and statuses, and their API values.
/// ToEnum takes the API's own name (ACCPAY, DRAFT, ...) or the display name, ignoring case; anything else throws.
/// </summary>
public static class InvoiceTypeNames
{
    public const string Bill = "Bill";
    public const string SalesInvoice = "Sales Invoice";

    /// <summary>
    /// Text is trimmed and upper-cased first: " bill " becomes BILL and gives ACCPAY. Null stays
    /// null and reaches the throwing arm.
    /// </summary>
    public static Invoice.TypeEnum ToEnum(string name) => name?.Trim().ToUpperInvariant() switch
    {
        "ACCPAY" or "BILL" or "ACCOUNTS PAYABLE" => Invoice.TypeEnum.ACCPAY,
        "ACCREC" or "SALES INVOICE" or "ACCOUNTS RECEIVABLE" => Invoice.TypeEnum.ACCREC,
        _ => throw new ArgumentException($"Unknown invoice type '{name}'"),
    };
}

public static class InvoiceStatusNames
{
    /// <summary>
    /// TryParse ignores case but also accepts numeric text, so IsDefined is needed to reject a
    /// number that names no member. Whitespace-only input trims to empty and fails the parse.
    /// </summary>
    public static Invoice.StatusEnum ToEnum(string name) =>
        Enum.TryParse<Invoice.StatusEnum>(name?.Trim(), true, out var status) && Enum.IsDefined(status)
            ? status
            : throw new ArgumentException($"Unknown invoice status '{name}'");
}

public static class CreditNoteTypeNames
{
    public static CreditNote.TypeEnum ToEnum(string name) => name?.Trim().ToUpperInvariant() switch
    {
        "ACCPAYCREDIT" or "BILL CREDIT" or "ACCOUNTS PAYABLE CREDIT" => CreditNote.TypeEnum.ACCPAYCREDIT,
        "ACCRECCREDIT" or "SALES CREDIT" or "ACCOUNTS RECEIVABLE CREDIT" => CreditNote.TypeEnum.ACCRECCREDIT,
        _ => throw new ArgumentException($"Unknown credit note type '{name}'"),
    };
}

public static class TransactionTypeNames
{
    public const string Receive = "RECEIVE";
    public const string Spend = "SPEND";

    public static BankTransaction.TypeEnum ToEnum(string name) =>
        Enum.TryParse<BankTransaction.TypeEnum>(name?.Trim(), true, out var type) && Enum.IsDefined(type)
            ? type
            : throw new ArgumentException($"Unknown bank transaction type '{name}'");
}

public static class TransactionStatusNames
{
    public const string Authorised = "AUTHORISED";
    public const string Deleted = "DELETED";

    public static BankTransaction.StatusEnum ToEnum(string name) =>
        Enum.TryParse<BankTransaction.StatusEnum>(name?.Trim(), true, out var status) && Enum.IsDefined(status)
            ? status
            : throw new ArgumentException($"Unknown bank transaction status '{name}'");
}
