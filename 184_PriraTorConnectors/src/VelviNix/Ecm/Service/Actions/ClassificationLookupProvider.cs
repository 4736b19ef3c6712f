/*
 * Builds the list of classification choices that the ECM server offers, for a lookup action. Each
 * call opens its own pooled connection through the connector and reads the classes from the
 * client. It turns each class into a display name and a value, sorts the list and returns it. The
 * connection is disposed in the finally block on every path.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

internal class ClassificationLookupProvider(CmisConnector connector) : ILookup {
	private readonly CmisConnector _connector = connector;

	/// <summary>
	/// The lookup has no settings of its own, so it adds nothing to the settings collection.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings setting_definitions) => true;

	public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token) {
		IPooledConnection? connection = null;
		try {
			// The connection comes back through the out parameter. On a failed status it may stay
			// null, which the null-conditional dispose in finally allows for.
			var status = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
			if (status.Code != StatusCodes.Ok) {
				context.Logger.LogWarning(status.Message);
				return new LookupValuesResult(status.Code, status.Message!);
			}

			var client = connection!.Instance;

			context.Logger.LogInformation("Getting classification list");

			var result = client.GetClasses();
			if (!result.Success) {
				return new LookupValuesResult(StatusCodes.Error, result.ErrorMessage);
			}
			// For example, a class with Abbrev "HR", Name "Staff" and ClassID 7 becomes Name "HR -
			// Staff" and Value "7". Sorting by this name orders the entries by abbreviation first.
			var results = result.Value?.Select(@class => new LookupValue {
				Name = @class.Abbrev + " - " + @class.Name,
				Value = @class.ClassID.ToString()
			}).OrderBy(profile => profile.Name).ToList();

			// A null class list leaves results null, so an empty list is returned with Ok instead.
			results ??= [];

			return new LookupValuesResult(StatusCodes.Ok, results);
		} catch (Exception e) {
			// The full exception text is logged, but only its message goes back in the Error
			// result.
			context.Logger.LogWarning(e, e.ToString());

			return new LookupValuesResult(StatusCodes.Error, e.Message);
		} finally {
			connection?.Dispose();
		}
	}
}
