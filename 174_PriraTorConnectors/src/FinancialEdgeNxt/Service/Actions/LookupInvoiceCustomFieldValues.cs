/*
 * Looks up one invoice custom field by name and returns the fixed table values defined for it as
 * lookup entries. SettingDefinitions registers the single text setting that LookupValuesAsync
 * later reads under the same key. LookupValuesAsync fetches the invoice custom fields through an
 * accounts payable client and picks the first one whose name matches. It then returns that field's
 * table values. The work runs synchronously and is handed back as an already completed task. An
 * empty name or a name with no match produces an ERROR result rather than an exception.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
    /// <summary>
    /// Returns a list of Invoice custom field values. 
    /// </summary>
    class LookupInvoiceCustomFieldValues : ILookup
    {
        /// <summary>
        /// Setting key written by SettingDefinitions and read back by LookupValuesAsync, so both
        /// must use the same string.
        /// </summary>
        const string CUSTOM_FIELD = "CustomField";

        private readonly Connector _connector;

        public LookupInvoiceCustomFieldValues(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(CUSTOM_FIELD, "Custom Field", "The custom field to lookup.");
            return true;
        }

        public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            // The client is created before the name is checked, so it exists on every path and is
            // disposed when any of the three returns leaves the block.
            using (AccountsPayableClient ap_client = _connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation))
            {
                string custom_field_name = lookup_settings[CUSTOM_FIELD].Value;
                // Both null and "" take this branch. A whitespace-only name passes the check and
                // normally fails the lookup below instead.
                if (string.IsNullOrEmpty(custom_field_name))
                {
                    context.Logger.LogWarning($"Custom Field name is required to lookup values.");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, $"Custom Field name is required to lookup values."));
                }

                context.Logger.LogInformation("Getting custom fields");
                var custom_fields = CachedLookups.GetInvoiceCustomFields(ap_client);

                // Comparison ignores case under the current culture, so a setting of "region"
                // matches a field named "Region". If two fields share a name, the first one
                // returned wins.
                var matching_custom_field = custom_fields.FirstOrDefault(i => string.Equals(i.Name, custom_field_name, StringComparison.CurrentCultureIgnoreCase));
                if (matching_custom_field == null)
                {
                    context.Logger.LogWarning($"Could not find Custom Field '{custom_field_name}'.");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, $"Could not find Custom Field '{custom_field_name}'."));
                }

                // Each table value is used as both the shown name and the stored value, and they
                // keep the order they were returned in, unsorted.
                return Task.FromResult(new LookupValuesResult(StatusCodes.OK, matching_custom_field.TableValues.Select(i => new LookupValue { Name = i, Value = i })));
            }
        }
    }
}
