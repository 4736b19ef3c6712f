/*
 * Supplies tracking options to the generic lookup, which shows each one by Name and outputs its
 * TrackingOptionID by default.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Actions
{
    internal class LookupTrackingCategoryOptions : ILookupHandler<global::Xero.NetStandard.OAuth2.Model.Accounting.TrackingOption>
    {
        public string NameModelField => "Name";
        /// <summary>
        /// Both strings must match TrackingOption property names, because they become the "{Name}"
        /// and "{TrackingOptionID}" default placeholders resolved by name.
        /// </summary>
        public string IdModelField => "TrackingOptionID";

        public async Task<IReadOnlyList<global::Xero.NetStandard.OAuth2.Model.Accounting.TrackingOption>> ExecuteLookupAsync(IContext context, XeroClient client)
        {
            context.Logger.LogInformation("Looking up Tracking Category Options");

            return await client.GetTrackingCategoryOptionsAsync(null, 0, true).ConfigureAwait(false);
        }
    }
}
