// Written for the build: registered by the service connector, not shipped: offers the repository's call sites
// as lookup values, as ClassificationLookupProvider does for classes.
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

/// <summary>
/// Lookup that turns the repository's call sites into name/value pairs. It opens a pooled
/// connection for each request and disposes it before returning.
/// </summary>
internal class CallSiteLookupProvider(CmisConnector connector) : ILookup {
	private readonly CmisConnector _connector = connector;

	/// <summary>
	/// Adds no setting definitions, and lookup_settings is never read.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings setting_definitions) => true;

	public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token) {
		// Declared outside the try so that the finally block disposes it on every path, including
		// a non-Ok status.
		IPooledConnection? connection = null;
		try {
			var status = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
			// The connection's own status code and message go back to the caller unchanged.
			if (status.Code != StatusCodes.Ok) {
				context.Logger.LogWarning(status.Message);
				return new LookupValuesResult(status.Code, status.Message!);
			}

			context.Logger.LogInformation("Getting call site list");

			var result = connection!.Instance.GetCallSites();
			if (!result.Success) {
				return new LookupValuesResult(StatusCodes.Error, result.ErrorMessage);
			}

			// Each site becomes Name = SiteName and Value = SiteID as text, and the list is sorted
			// by name. A null Value gives an empty list, not an error.
			var results = result.Value?.Select(item => new LookupValue {
				Name = item.SiteName,
				Value = item.SiteID.ToString()
			}).OrderBy(item => item.Name).ToList() ?? [];

			return new LookupValuesResult(StatusCodes.Ok, results);
		} catch (Exception e) {
			context.Logger.LogWarning(e, e.ToString());

			return new LookupValuesResult(StatusCodes.Error, e.Message);
		} finally {
			connection?.Dispose();
		}
	}
}
