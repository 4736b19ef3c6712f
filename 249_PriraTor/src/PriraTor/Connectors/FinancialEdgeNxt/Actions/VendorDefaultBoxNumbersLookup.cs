/*
 * Lists one vendor's default 1099 box numbers as lookup items. SettingDefinitions registers a text
 * setting for the vendor id. LookupItemsAsync then reads and parses that setting, opens an
 * accounts payable client and fetches the vendor's 1099 information in a single call. It returns
 * that response's DefaultBoxNumbers. Display and output values share the same Number, State and
 * Percent format.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Common.Helpers;
using PriraTor.WebApps.Connectors.Common.Lookups;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions
{
    class VendorDefaultBoxNumbersLookup : LookupProviderBase<VendorDefaultBoxNumber>
    {
        /// <summary>
        /// Serves as the setting key both when registering the setting and when reading it back, so
        /// the two always match.
        /// </summary>
        private const string VendorId = nameof(VendorId);

        public VendorDefaultBoxNumbersLookup(Connector connector) : base(connector)
        {
        }

        public override bool SettingDefinitions(IContext context, ISettings lookupSettings)
        {
            lookupSettings.AddTextSetting(
                VendorId,
                "Vendor Id",
                "Id of the vendor to query for 1099 info");

            return base.SettingDefinitions(context, lookupSettings);
        }

        protected override string DefaultDisplayValueFormat => "{Number} | {State} | {Percent}";

        protected override string DefaultOutputValueFormat => "{Number} | {State} | {Percent}";

        protected override async Task<IEnumerable<VendorDefaultBoxNumber>> LookupItemsAsync(
            IContext context,
            ISettings connectionSettings,
            ClientAuthorisation clientAuthorisation,
            ISettings lookupSettings,
            int maxResults)
        {
            string vendorIdString = lookupSettings[VendorId].Value;
            // Text such as "12a" fails the integer parse and throws before any client is created;
            // "42" yields vendor id 42.
            if (string.IsNullOrEmpty(vendorIdString) || !int.TryParse(vendorIdString, out int vendorId))
            {
                throw new Exception("A valid Vendor ID is required to lookup default box numbers");
            }

            using (var client = Connector.CreateAccountsPayableClient(
                context,
                connectionSettings,
                clientAuthorisation))
            {
                context.Logger.LogInformation("Getting Vendor {VendorId} 1099 Information", vendorId);

                // Get an individual vendors 1099 information
                var result = await client.Get1099InfoSingleVendorAsync(vendorId).ConfigureAwait(false);
                // Returns the list from the single response as is, with no paging and no trimming
                // to maxResults.
                return result.DefaultBoxNumbers.AsEnumerable();
            }
        }
    }
}
