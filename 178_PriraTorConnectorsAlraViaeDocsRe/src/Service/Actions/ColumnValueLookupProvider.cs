/*
 * Fills a lookup action with the allowed values of one column of a profile form. A client comes
 * from the connector. The form definition is fetched, and the named field is found among its
 * fields and their first-level child fields. The field's values are then read from its lookup
 * table if it has one, otherwise from its own selection list. Every failure, including thrown
 * exceptions, comes back as a failed result with a message rather than as an exception.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using AlraVia.eDocs.RestApi;

using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions
{
	internal class ColumnValueLookupProvider : ILookup
	{
		#region Setting Definitions

		/// <summary>
		/// Setting keys, used both when declaring the settings and when reading them back from the
		/// lookup settings.
		/// </summary>
		private const string PROFILE_FORM = "ProfileForm";
		private const string COLUMN_NAME = "ColumnName";

		#endregion

		#region ColumnValueLookupProvider Members

		/// <summary>
		/// Supplies a new authenticated client for each lookup call.
		/// </summary>
		private readonly Connector _connector;

		#endregion

		#region ColumnValueLookupProvider Construction

		public ColumnValueLookupProvider(Connector connector)
		{
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		#endregion

		#region ILookup Members

		/// <summary>
		/// Declares the two lookup settings, defaulting to DEF_PROF and AUTHOR_ID.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(PROFILE_FORM, "Profile Form", "The profile form the column belongs to (i.e. DEF_PROF).", TextBoxValidations.None, "DEF_PROF");

			setting_definitions.AddTextSetting(COLUMN_NAME, "Column Name", "The column to browse (i.e. AUTHOR_ID).", TextBoxValidations.None, "AUTHOR_ID");

			return true;
		}

		public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
		{
			try
			{
				// The client is created before the settings are checked, so a connection problem
				// is reported ahead of a missing setting, with the connector's status code and
				// message passed through unchanged.
				var (status_code, client, message) = await _connector.GetOrCreateClientAsync(context, connection_settings);

				if (status_code != StatusCodes.Success)
				{
					return new LookupValuesResult(status_code, message);
				}

				// Disposes the client on every exit from the block, including the early validation
				// returns.
				using (client)
				{
					var profile_form = lookup_settings[PROFILE_FORM].Value;
					if (String.IsNullOrEmpty(profile_form))
					{
						context.Logger.LogWarning("A valid profile form name is required.");
						return new LookupValuesResult(StatusCodes.Failed, $"A valid profile form name is required.");
					}

					var column_name = lookup_settings[COLUMN_NAME].Value;
					if (String.IsNullOrEmpty(column_name))
					{
						context.Logger.LogWarning("A valid column name is required.");
						return new LookupValuesResult(StatusCodes.Failed, $"A valid column name is required.");
					}

					// The library comes from the connect response stored on the client, not from
					// the lookup settings.
					var profile_def = await client.FormsProfileByIdGetAsync(profile_form, client.ConnectionInfo.Library);

					// Top-level fields come first and their child fields after, with a null child
					// list treated as empty, so a top-level match wins. Example: looking up
					// "author_id" on a form whose top-level field AUTHOR has a child AUTHOR_ID
					// skips AUTHOR and returns the child. The name comparison ignores case.
					var field = (profile_def.Fields.Concat(profile_def.Fields.SelectMany(f => f.Fields ?? new List<FieldDefinition>()))).ToList().FirstOrDefault(f => String.Equals(f.Name, column_name, StringComparison.CurrentCultureIgnoreCase));
					if (field is null)
					{
						context.Logger.LogWarning($"Field '{column_name}' does not exist. ProfileForm='{profile_form}'");
						return new LookupValuesResult(StatusCodes.Failed, $"Field '{column_name}' does not exist.");
					}

					// A lookup table takes precedence over a selection list when a field has both.
					if (String.IsNullOrEmpty(field.Lookup) is false)
					{
						context.Logger.LogInformation($"Getting lookup table values");

						var lookupItems = await client.LookupsByIdGetAsync(field.Lookup, client.ConnectionInfo.Library, field.Name);

						var lookup_values = new List<LookupValue>();
						foreach (var item in lookupItems.List)
						{
							// Each row carries several properties, and only the one named like the
							// column is kept. Its data is used as both the display name and the
							// value.
							var value = item.Items.FirstOrDefault(p => String.Equals(p.PropertyName, column_name, StringComparison.CurrentCultureIgnoreCase));

							lookup_values.Add(new LookupValue() { Name = value.Data, Value = value.Data });
						}

						return new LookupValuesResult(StatusCodes.Success, lookup_values);
					}

					// Selection entries keep their separate display text and stored value.
					if (field.Selections != null && field.Selections.Any())
					{
						context.Logger.LogInformation($"Getting field's selection list");

						var selection_values = new List<LookupValue>();
						foreach (var selection in field.Selections)
						{
							selection_values.Add(new LookupValue() { Name = selection.Display, Value = selection.Value });
						}

						return new LookupValuesResult(StatusCodes.Success, selection_values);
					}

					context.Logger.LogWarning($"Field '{column_name}' has no associated lookup or selction list. ProfileForm='{profile_form}'");
					return new LookupValuesResult(StatusCodes.Failed, $"Field '{column_name}' has no associated lookup or selction list.");
				}
			}
			catch (Exception exception)
			{
				// Exceptions from the client calls end here and are logged with their full text.
				context.Logger.LogWarning(exception, exception.ToString());
				return new LookupValuesResult(StatusCodes.Failed, exception.Message);
			}
		}

		#endregion
	}
}
