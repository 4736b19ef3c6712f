/*
 * Supplies, as lookup values, the retention labels available at a SharePoint site URL. The single
 * SiteUrl setting must be filled before LookupValuesAsync runs. That method connects through the
 * shared Connector, asks the client for the labels at that URL, and maps each one to a lookup
 * value. Every failure, whether a missing URL, a failed connection, a failed query or an
 * exception, becomes a LookupValuesResult carrying a status and message.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using LookupValue = PriraTor.WebApps.Connectors.Sdk.Actions.Lookup.LookupValue;

namespace PriraTor.Connectors.SharePointOnline.Actions;

internal class RetentionLabelLookup : ILookup
{
    private const string SiteUrl = "SiteUrl";

    private readonly Connector _connector;

    public RetentionLabelLookup(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings browseSettings)
    {
        // The description says a list item URL is also accepted, with the query limited to that
        // item's site.
        browseSettings.AddTextSetting(SiteUrl, "Site Url", "Url of the site to query for available retention labels. Also accepts a url of a list item but will restrict the query to the site the item belongs to");

        return true;
    }

    public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
            ISettings lookupSettings, CancellationToken cancellationToken)
    {
        try
        {
            var url = lookupSettings[SiteUrl].Value;

            // A null or empty URL is rejected before any connection is attempted.
            if (string.IsNullOrEmpty(url))
            {
                context.Logger.LogWarning("Site URL is required to lookup available retention labels");
                return Task.FromResult(new LookupValuesResult(StatusCodes.Error, "Site URL is required to lookup available retention labels"));
            }

            (StatusCodes statusCode, SharePointClient? client, string? errorMessage) = _connector.CreateConnection(context, connectionSettings, clientAuthorisation);
            if (statusCode != StatusCodes.Success)
            {
                return Task.FromResult(new LookupValuesResult(statusCode, errorMessage!));
            }

            SharePointClient sharePointClient = client!;
            // The client returns a result object: Value is read only when Succeeded is true, and
            // ErrorMessage otherwise.
            var result = sharePointClient.GetAvailableRetentionLabels(url);

            if (result.Succeeded)
            {
                // ToArray materialises the labels inside the try, so conversion errors are caught
                // below.
                var retentionLabels = result.Value.Select(ConvertRetentionLabel).ToArray();
                return Task.FromResult(new LookupValuesResult(StatusCodes.Success, retentionLabels));
            }

            return Task.FromResult(new LookupValuesResult(StatusCodes.Error, result.ErrorMessage));
        }
        catch (ConnectionException e)
        {
            // Connection failures keep their own status code instead of the generic Error.
            return Task.FromResult(new LookupValuesResult(e.StatusCode, e.Message));
        }
        catch (Exception exception)
        {
            // Any other exception is logged as a warning and reported as Error with its message.
            context.Logger.LogWarning(exception, "{Exception}", exception.ToString());
            return Task.FromResult(new LookupValuesResult(StatusCodes.Error, exception.Message));
        }
    }

    /// <summary>
    /// The label's Value serves as both the display name and the stored value.
    /// </summary>
    private LookupValue ConvertRetentionLabel(RetentionLabel retentionLabel) => new()
    {
        Name = retentionLabel.Value,
        Value = retentionLabel.Value,
    };
}
