/*
 * Supplies tax rates to the generic Lookup, shown by Name and output by TaxType by default. That
 * output matches the tax type code that the Tax Rate upload field puts on the line item.
 */
using PriraTor.Connectors.Xero.Library;
using Xero.NetStandard.OAuth2.Model.Accounting;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Xero.Service.Actions
{
    internal class LookupTaxRates : ILookupHandler<TaxRate>
    {
        public string NameModelField
        {
            get { return "Name"; }
        }

        public string IdModelField
        {
            get { return "TaxType"; }
        }

        public async Task<IReadOnlyList<TaxRate>> ExecuteLookupAsync(IContext context, XeroClient client)
        {
            context.Logger.LogInformation("Looking up Tax Rates");

            return await client.GetTaxRatesAsync()
                               .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
