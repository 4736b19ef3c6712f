/*
 * Returns the security levels of the user that the connection signs in as, as lookup name/value
 * pairs. LookupValuesAsync opens a client through the shared Connector, fetches the current user
 * to learn its ID, then asks a security clearance client for that user's levels. Each level
 * becomes a LookupValue named by the level's name with its level as the value. This lookup takes
 * no settings of its own, and any failure or exception is returned as a LookupValuesResult.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using IContext = PriraTor.Connectors.Sdk.Service.IContext;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service.Actions
{
	internal class LookupSecurityLevels : ILookup
	{
		private readonly Connector _connector;

		public LookupSecurityLevels(Connector connector)
		{
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		/// <summary>
		/// No lookup-specific settings are defined, since the levels depend only on the connected
		/// user.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			return true;
		}

		public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings,
			ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
		{
			try
			{
				var (status_code, connection, error_message) = await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);
				if (status_code != StatusCodes.Success)
				{
					return new LookupValuesResult(status_code, error_message);
				}
			
				// Disposing here releases the client on the success path and on both failure
				// returns.
				using (connection)
				{
					// Get the current user info
					context.Logger.LogInformation("Getting current user info");
					var member_result = await connection.Instance.GetCurrentUserAsync().ConfigureAwait(false);
					if (!member_result.Success)
					{
						return new LookupValuesResult(member_result.StatusCode, member_result.ErrorMessage);
					}
					
					// Get the current users security levels
					var user_id = member_result.Value.ID;
					// The clearance client is created from the same connection, so it acts as the
					// same user.
					var sec_client = connection.Instance.CreateSecurityClearanceClient();
					context.Logger.LogInformation($"Getting user security levels: UserId={user_id}");
					var result = await sec_client.GetUserSecurityLevelsAsync(user_id).ConfigureAwait(false);
					if (!result.Success)
					{
						return new LookupValuesResult(result.StatusCode, result.ErrorMessage);
					}

					// The list keeps the order in which the server returned the levels.
					var sec_levels = result.Value.Select(ConvertSecurityLevelToLookupValue).ToList();
					return new LookupValuesResult(StatusCodes.Success, sec_levels);
				}
			}
			catch (Exception ex)
			{
				// Exceptions from any step above, including client creation, end here as
				// UnrecoverableError carrying the exception message.
				context.Logger.LogWarning(ex, ex.ToString());
				return new LookupValuesResult(StatusCodes.UnrecoverableError, ex.Message);
			}
		}
		
		private static LookupValue ConvertSecurityLevelToLookupValue(SecurityLevelInfo security_level)
		{
			// The display name comes from Name, while the level is turned into text to serve as
			// the stored value.
			return new LookupValue { Name = security_level.Name, Value = security_level.Level.ToString() };
		}
	}
}
