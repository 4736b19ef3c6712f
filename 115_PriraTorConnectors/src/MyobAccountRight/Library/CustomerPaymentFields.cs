/*
 * Holds the values for one customer payment and converts them into an SDK CustomerPayment that
 * applies the whole amount to a single invoice.
 */
using System;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Library;

public class CustomerPaymentFields
{
    public DepositTo DepositTo { get; set; }

    public Guid AccountUID { get; set; }

    public Guid CustomerUID { get; set; }

    public DateTime Date { get; set; }

    public decimal Amount { get; set; }

    public String PaymentMethod { get; set; }

    public String Memo { get; set; }

    /// <summary>
    /// Generates a new Customer Payment object with the required values.
    /// </summary>
    /// <param name="invoice_uid">The invoice Uid.</param>
    /// <returns>The Customer Payment object.</returns>
    public CustomerPayment AsCustomerPayment( Guid invoice_uid )
    {
        var result = new CustomerPayment();  // SDK type
        result.DepositTo = DepositTo;
        // Plain Guids are turned into SDK link objects through ApiClient.GuidToLink.
        result.Account = ApiClient.GuidToLink<AccountLink>( AccountUID );
        result.Customer = ApiClient.GuidToLink<CustomerLink>( CustomerUID );
        result.Date = Date;
        result.AmountReceived = Amount;
        result.PaymentMethod = PaymentMethod;
        // There is exactly one line, so the amount received always equals the amount applied. For
        // example, an Amount of 150.00 gives AmountReceived 150.00 and one line with AmountApplied
        // 150.00.
        result.Invoices = new CustomerPaymentLine[] { GetCustomerPaymentLine( invoice_uid ) };
        result.Memo = Memo;

        return result;
    }


    private CustomerPaymentLine GetCustomerPaymentLine( Guid invoice_uid )
    {
        // The line type is always Invoice, and invoice_uid is passed through unchanged as the
        // line's UID.
        return new CustomerPaymentLine
                   {
                       AmountApplied = Amount, UID = invoice_uid, Type = CustomerPaymentLineType.Invoice
                   };
    }
}
