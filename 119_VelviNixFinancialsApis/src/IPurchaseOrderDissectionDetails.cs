/*
 * Holds one read-only dissection line of a purchase order from
 * SearchPurchaseOrderDissectionListAsync. Each line carries OrderNumber and LineNumber, exclusive,
 * inclusive and GST amounts, and a separate fund account and ledger.
 */
namespace VelviNix.FinancialsApis
{
    public interface IPurchaseOrderDissectionDetails
    {
        string PurchaseSystem { get; }

        string OrderNumber { get; }

        string AccountNumber { get; }

        string LedgerCode { get; }

        string LedgerName { get; }

        decimal AmountExclusive { get; }

        decimal AmountInclusive { get; }

        decimal GstAmount { get; }

        string GstCode { get; }

        int LineNumber { get; }

        string ResourceCode { get; }

        string ResourceGroup { get; }

        string FundAccountNumber { get; }

        string FundLedgerName { get; }
    }
}
