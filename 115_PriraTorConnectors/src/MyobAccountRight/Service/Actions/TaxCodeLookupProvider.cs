/*
 * Supplies general ledger TaxCode records to the shared lookup flow in LookupProviderBase, which
 * builds the query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class TaxCodeLookupProvider : LookupProviderBase<TaxCode>
    {
        public TaxCodeLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag unchanged to the client's tax code
        /// call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<TaxCode> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetTaxCodes(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
