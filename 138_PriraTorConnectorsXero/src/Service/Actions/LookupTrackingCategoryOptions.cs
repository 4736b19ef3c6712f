/*
 * Supplies tracking category options for a lookup by logging the request and returning what the
 * Xero client fetches. Each option's Name is used as the display text and its TrackingOptionID as
 * the key.
 */
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service.Actions
{
    class LookupTrackingCategoryOptions : ILookupHandler<TrackingOption>
    {
        public string NameModelField => nameof(TrackingOption.Name);

        public string IdModelField => nameof(TrackingOption.TrackingOptionID);

        public async Task<IReadOnlyList<TrackingOption>> ExecuteLookupAsync(IContext context, Library.XeroClient client)
        {
            context.Logger.LogInformation("Looking up Tracking Category Options");

            return await client.GetTrackingCategoryOptionsAsync().ConfigureAwait(false);
        }
    }
}
