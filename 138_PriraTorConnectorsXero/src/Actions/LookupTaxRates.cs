/*
 * Supplies tax rates to the generic lookup, which shows each one by Name and outputs its TaxType
 * by default, the value the invoice upload stores as a line's TaxType.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Actions
{
    internal class LookupTaxRates : ILookupHandler<global::Xero.NetStandard.OAuth2.Model.Accounting.TaxRate>
    {
        public string NameModelField => "Name";

        /// <summary>
        /// This property name must exist on TaxRate, because the default output format becomes
        /// "{TaxType}" and is resolved by name.
        /// </summary>
        public string IdModelField => "TaxType";

        public async Task<IReadOnlyList<global::Xero.NetStandard.OAuth2.Model.Accounting.TaxRate>> ExecuteLookupAsync(IContext context, XeroClient client)
        {
            context.Logger.LogInformation("Looking up Tax Rates");

            return await client.GetTaxRatesAsync(null, 0, true).ConfigureAwait(false);
        }
    }
}
