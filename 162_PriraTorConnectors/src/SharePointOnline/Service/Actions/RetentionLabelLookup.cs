/*
 * Fetches the retention labels available on a SharePoint site and returns them as lookup values.
 * SettingDefinitions registers the single site url setting. LookupValuesAsync reads that setting,
 * opens a connection through the shared connector, asks the client for the site's labels and maps
 * each one to a LookupValue. Errors come back as a LookupValuesResult with a status code instead
 * of being thrown.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.SharePointOnline.Client;

using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;

namespace PriraTor.Connectors.SharePointOnline.Service.Actions
{
	class RetentionLabelLookup : ILookup
	{
		const string SITE_URL = "SiteUrl";

		readonly Connector _connector;


		public RetentionLabelLookup(Connector connector)
		{
			_connector = connector;
		}


		public bool SettingDefinitions(IContext context, ISettings browse_settings)
		{
			browse_settings.AddTextSetting(SITE_URL, "Site Url",
				"Url of the site to query for available retention labels. Also accepts a url of a list item but will restrict the query to the site the item belongs to",
				TextBoxValidations.None, string.Empty);

			return true;
		}


		public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
		{
			try
			{
				var site_url = lookup_settings[SITE_URL].Value;
				// A null or empty url is rejected before any connection is attempted.
				if (string.IsNullOrEmpty(site_url))
				{
					context.Logger.LogWarning("Site URL is required to lookup available retention labels");
					return new LookupValuesResult(StatusCodes.GeneralError, "Site URL is required to lookup available retention labels");
				}

				var connection = _connector.CreateConnection(context, connection_settings, client_authorisation);
				// A failed connection passes its own status and message straight through.
				if (connection.status != StatusCodes.Success)
					return new LookupValuesResult(connection.status, connection.error_message);				


				// The using block disposes the client whether the label query succeeds or fails.
				using (var client = connection.client)
				{
					var results = client.GetAvailableRetentionLabels(site_url);
					if (results.Succeeded)
					{
						var values = results.Value.Select(ConvertRetentionLabel).ToArray();
						return new LookupValuesResult(StatusCodes.Success, values);
					}

					return new LookupValuesResult(StatusCodes.GeneralError, results.ErrorMessage);
				}
			}
			catch(ConnectionException ce)
			{
				return new LookupValuesResult(ce.StatusCode, ce.Message);
			}
			catch(System.Exception e)
			{
				context.Logger.LogWarning(e, e.ToString());
				return new LookupValuesResult(StatusCodes.GeneralError, e.Message);
			}
		}


		private LookupValue ConvertRetentionLabel(RetentionLabel retention_label)
		{
			// The label's Value is used as both the shown name and the stored value.
			return new LookupValue() { Name = retention_label.Value, Value = retention_label.Value };
		}
	}
}
