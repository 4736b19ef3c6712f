/*
 * Supplies tracking categories to the generic lookup, which shows each one by Name and outputs its
 * TrackingCategoryID by default.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Actions
{
    internal class LookupTrackingCategory : ILookupHandler<global::Xero.NetStandard.OAuth2.Model.Accounting.TrackingCategory>
    {
        public string NameModelField => "Name";

        /// <summary>
        /// This is the property read for the default output format "{TrackingCategoryID}"; renaming
        /// it here changes which value every default output returns.
        /// </summary>
        public string IdModelField => "TrackingCategoryID";

        public async Task<IReadOnlyList<global::Xero.NetStandard.OAuth2.Model.Accounting.TrackingCategory>> ExecuteLookupAsync(IContext context, XeroClient client)
        {
            context.Logger.LogInformation("Looking up Tracking Categories");

            return await client.GetTrackingCategoriesAsync(null, 0, true).ConfigureAwait(false);
        }
    }
}
