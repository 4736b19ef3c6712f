/*
 * Supplies the organisation's currencies to the generic lookup, which shows each one by
 * Description and outputs its Code by default.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Actions 
{
    internal class LookupCurrency : ILookupHandler<global::Xero.NetStandard.OAuth2.Model.Accounting.Currency>
    {
        /// <summary>
        /// These strings must match property names on the Currency model, because PropertyExtractor
        /// looks values up by name.
        /// </summary>
        public string NameModelField => "Description";

        public string IdModelField => "Code";

        public async Task<IReadOnlyList<global::Xero.NetStandard.OAuth2.Model.Accounting.Currency>> ExecuteLookupAsync(IContext context, XeroClient client)
        {
            context.Logger.LogInformation("Looking up Currencies");

            return await client.GetCurrenciesAsync(null, 0, true).ConfigureAwait(false);
        }
    }
}
