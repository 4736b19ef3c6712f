/*
 * Exposes a payment transaction to the filter system as an object member of primitive fields taken
 * from its charge, response and source, plus a nested metadata object.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments.Card;
using static PriraTor.WebApps.Payments.Charge;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Bundles;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Forms;

public class TransactionDataMember : FilterObjectData
{
    public TransactionDataMember(string name, Transaction transaction) : base(name)
    {
        AddTransaction(transaction);
    }

    private void AddTransaction(Transaction transaction)
    {
        // The member gets its own collection, filled with Clone() of each response data item,
        // instead of the response's collection itself.
        var metadata = new MetadataCollection();
        foreach (var metaDataItem in transaction.Response.Data)
        {
            metadata.Add(metaDataItem.Clone());
        }
        
        Add(new FilterPrimitive<string>("id", transaction.Id.ToString()));
        Add(new FilterPrimitive<string>("timestamp", transaction.Timestamp.ToString()));
        Add(new FilterPrimitive<decimal>("amount", transaction.Charge.Amount));
        Add(new FilterPrimitive<string>("currency", transaction.Charge.Currency));
        // credit is true only for ChargeType.Credit; any other charge type gives false.
        Add(new FilterPrimitive<bool>("credit", transaction.Charge.Type == ChargeType.Credit));
        Add(new FilterPrimitive<string>("reference", transaction.Response.Reference));
        Add(new FilterPrimitive<string>("pageId", transaction.Source.PageId));
        Add(new FilterPrimitive<bool>("success", transaction.Response.Success));
        Add(new FilterPrimitive<string>("message", transaction.Response.Message));
        // responseCode is null when the response has no code.
        Add(new FilterPrimitive<string>("responseCode", transaction.Response.ResponseCode?.ToString()));
        Add(MetadataObjectBuilder.For("metadata", metadata));
    }
}
