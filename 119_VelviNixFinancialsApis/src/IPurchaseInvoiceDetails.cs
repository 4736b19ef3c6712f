/*
 * Holds one purchase invoice from SearchPurchaseInvoiceListAsync as read-write properties. Amount
 * and ForeignAmount are separate decimals beside CurrencyCode. DocumentDate and PostingDate are
 * strings while PostingTime is an int, so combining date and time is left to the caller.
 */
namespace VelviNix.FinancialsApis
{
    public interface IPurchaseInvoiceDetails
    {
        string AccountNumberInternal { get; set; }

        decimal Amount { get; set; }

        string Cancel { get; set; }

        string Comment { get; set; }

        string CurrencyCode { get; set; }

        string DocumentDate { get; set; }

        string DocumentReferenceNumber { get; set; }

        string DocumentReference { get; set; }

        string DocumentRegisterName { get; set; }

        string DocumentStatus { get; set; }

        decimal ForeignAmount { get; set; }

        string LedgerName { get; set; }

        int UniqueNumber { get; set; }

        decimal Units { get; set; }

        string PostingDate { get; set; }

        int PostingTime { get; set; }
    }
}
