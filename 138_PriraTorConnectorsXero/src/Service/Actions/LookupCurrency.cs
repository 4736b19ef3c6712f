/*
 * Supplies currencies to the generic Lookup. The items come from the client's currency call and,
 * by default, are shown by their Description and output as their Code.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Xero.Library;
using Xero.NetStandard.OAuth2.Model.Accounting;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Xero.Service.Actions
{
    internal class LookupCurrency : ILookupHandler<Currency>
    {
        /// <summary>
        /// These property names feed Lookup's default formats, so they must match properties of
        /// Currency.
        /// </summary>
        public string NameModelField
        {
            get { return "Description"; }
        }

        public string IdModelField
        {
            get { return "Code"; }
        }

        public async Task<IReadOnlyList<Currency>> ExecuteLookupAsync(IContext context, XeroClient client)
        {
            context.Logger.LogInformation("Looking up Currencies");

            return await client.GetCurrenciesAsync()
                               .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
