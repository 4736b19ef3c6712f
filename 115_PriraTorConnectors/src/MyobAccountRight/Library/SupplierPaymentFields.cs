/*
 * Builds an SDK SupplierPayment that pays a single purchase from a bank account, using the model's
 * supplier, account, date, amount and memo.
 */
using System;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Library;

public class SupplierPaymentFields
{
    public Guid SupplierUID { get; set; }
    public Guid AccountUID { get; set; }
    public DateTime Date { get; set; }
    public decimal Amount { get; set; }
    public string? Memo { get; set; }

    /// <summary>
    /// The purchase UID is passed in rather than stored on the model, and the delivery status is
    /// None. The payment carries exactly one line.
    /// </summary>
    public SupplierPayment AsSupplierPayment(Guid purchase_uid) =>
        new SupplierPayment
        {
            Account = ApiClient.GuidToLink<AccountLink>(AccountUID),
            AmountPaid = Amount,
            Date = Date,
            DeliveryStatus = DocumentAction.None,
            Lines = new[] { GetSupplierPaymentLine(purchase_uid) },
            Memo = Memo,
            PayFrom = PayFrom.Bank,
            Supplier = ApiClient.GuidToLink<SupplierLink>(SupplierUID)
        };

    /// <summary>
    /// AmountApplied equals the payment's AmountPaid, so the whole Amount is applied to this one
    /// purchase.
    /// </summary>
    private SupplierPaymentLine GetSupplierPaymentLine(Guid purchase_uid) =>
        new SupplierPaymentLine
        {
            AmountApplied = Amount,
            Purchase = ApiClient.GuidToLink<PurchaseLink>(purchase_uid),
            Type = SupplierPaymentLineType.Transaction
        };
}
