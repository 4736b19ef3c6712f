/*
 * Supplies tracking categories to the generic Lookup, shown by Name and output by
 * TrackingCategoryID by default. The invoice upload takes tracking category names from field
 * names, not this ID.
 */
using PriraTor.Connectors.Xero.Library;
using Xero.NetStandard.OAuth2.Model.Accounting;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Xero.Service.Actions
{
    internal class LookupTrackingCategory : ILookupHandler<TrackingCategory>
    {
        public string NameModelField
        {
            get { return "Name"; }
        }

        /// <summary>
        /// Output defaults to the ID; a format of '{Name}' returns the name instead.
        /// </summary>
        public string IdModelField
        {
            get { return "TrackingCategoryID"; }
        }

        public async Task<IReadOnlyList<TrackingCategory>> ExecuteLookupAsync(IContext context, XeroClient client)
        {
            context.Logger.LogInformation("Looking up Tracking Categories");

            return await client.GetTrackingCategoriesAsync()
                               .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
