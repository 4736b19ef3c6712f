/*
 * Turns the list values of one template field into lookup choices. SettingDefinitions declares two
 * text settings, and LookupValuesAsync reads them back by the same keys. It rejects blank entries,
 * then asks the connector's connection for that field's list values and maps each to a lookup
 * value. Failures are returned as results with a status code rather than thrown: authentication
 * errors as AUTHENTICATION_FAILURE and all others as CONNECTION_INVALID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Service;
// The service SDK's context and settings (the client SDK, also imported, has its own).
using IContext = PriraTor.Connectors.Sdk.Service.IContext;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Laserfiche.Service.Actions
{
    internal class FieldSelectListLookupProvider : ILookup
    {
        #region Constants
        /// <summary>
        /// These keys are used both to declare the settings and to read them back, so the two
        /// places must stay in step.
        /// </summary>
        private const string TEMPLATE = "Template";
        private const string LIST_FIELD = "ListField";
        #endregion

        #region Private Fields
        private readonly Connector _connector;
        #endregion

        #region Constructors
        public FieldSelectListLookupProvider(Connector connector)
        {
            _connector = connector;
        }
        #endregion

        #region IActionProvider
        /// <summary>
        /// Registers the template and field settings the lookup reads, and always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(TEMPLATE, TEMPLATE, "Enter the name of the template the list field belongs to");
            lookup_settings.AddTextSetting(LIST_FIELD, "List Field", "Enter the name of the template field to get the list values from");

            return true;
        }
        #endregion

        #region ILookup
        /// <summary>
        /// Contains no await, so it finishes synchronously. The connection is disposed on every
        /// exit path, including the early returns for blank input.
        /// </summary>
        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                using var connection = _connector.GetOrCreateConnection(context.Logger, connection_settings);

                var template_name = lookup_settings[TEMPLATE].Value;
                var field_name = lookup_settings[LIST_FIELD].Value;

                // Blank or whitespace-only names stop here, before any call on the connection.
                // They are logged as warnings and reported as CONNECTION_INVALID.
                if (string.IsNullOrWhiteSpace(template_name))
                {
                    context.Logger.LogWarning("Template name must not be blank");
                    return new LookupValuesResult(StatusCodes.CONNECTION_INVALID, "Template name must not be blank");
                }

                if (string.IsNullOrWhiteSpace(field_name))
                {
                    context.Logger.LogWarning("Field name must not be blank");
                    return new LookupValuesResult(StatusCodes.CONNECTION_INVALID, "Field name must not be blank");
                }

                // Each list entry becomes both the display name and the stored value, so an entry
                // "Red" yields Name "Red" and Value "Red".
                var lookup_values = connection.Instance.GetFieldListValues(template_name, field_name)
                    .Select(i => new LookupValue { Name = i, Value = i });

                return new LookupValuesResult(StatusCodes.SUCCESS, lookup_values);
            }
            catch (RuntimeNotFoundException ex)
            {
                // Gets the same status as the general catch below but is caught separately, ahead
                // of it.
                return new LookupValuesResult(StatusCodes.CONNECTION_INVALID, ex.Message);
            }
            catch (AuthenticationException ex)
            {
                // Authentication errors are the only ones given a distinct status, so callers can
                // tell them apart from other failures.
                return new LookupValuesResult(StatusCodes.AUTHENTICATION_FAILURE, ex.Message);
            }
            catch (System.Exception ex)
            {
                // Any other exception, including one from the list call, becomes
                // CONNECTION_INVALID carrying only its own message.
                return new LookupValuesResult(StatusCodes.CONNECTION_INVALID, ex.Message);
            }
        }
        #endregion
    }
}
