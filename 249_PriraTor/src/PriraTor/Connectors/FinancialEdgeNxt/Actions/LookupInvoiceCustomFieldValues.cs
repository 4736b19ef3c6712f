/*
 * Lists the allowed values of one invoice custom field for a lookup. SettingDefinitions registers
 * a text setting holding the field name, and LookupValuesAsync reads that setting back under the
 * same key. It opens an accounts payable client, gets the invoice custom fields through
 * CachedLookups and matches the configured name. It returns that field's table values, or an
 * InvalidConfiguration result when the name is empty or unmatched. The work runs synchronously and
 * comes back as an already completed Task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions
{
    internal class LookupInvoiceCustomFieldValues : ILookup
    {
        /// <summary>
        /// Key shared by SettingDefinitions and LookupValuesAsync, so the name written at setup is
        /// the one read at lookup.
        /// </summary>
        private const string CustomField = nameof(CustomField);
        private readonly Connector _connector;

        public LookupInvoiceCustomFieldValues(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings lookupSettings)
        {
            // No text box validation is applied, so an empty name is caught only later, in
            // LookupValuesAsync.
            lookupSettings.AddTextSetting(CustomField, "Custom Field", "The custom field to lookup.", TextBoxValidations.None);
            return true;
        }

        // ReSharper disable once CognitiveComplexity
        public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
            ISettings lookupSettings, CancellationToken cancellationToken)
        {
            LookupValuesResult result;

            // The client is built before the name is checked, and the using declaration disposes
            // it on every exit, early returns included.
            using var client = _connector.CreateAccountsPayableClient(context, connectionSettings, clientAuthorisation);

            string customFieldName = lookupSettings[CustomField].Value;

            // Null or empty names are rejected; a whitespace-only name passes here and ends in the
            // not-found result instead.
            if (string.IsNullOrEmpty(customFieldName))
            {
                context.Logger.LogWarning("Custom Field name is required to lookup values.");
                return Task.FromResult(new LookupValuesResult(StatusCodes.InvalidConfiguration, "Custom Field name is required to lookup values."));
            }

            context.Logger.LogInformation("Getting custom fields");
            var customFields = CachedLookups.GetInvoiceCustomFields(client);

            // Matching ignores case under the current culture, so "region" finds "Region"; if two
            // fields match, the first returned wins.
            var customField = customFields.FirstOrDefault(i => string.Equals(i.Name, customFieldName, StringComparison.CurrentCultureIgnoreCase));

            if (customField == null)
            {
                context.Logger.LogWarning("Could not find Custom Field '" + customFieldName + "'.");
                return Task.FromResult(new LookupValuesResult(StatusCodes.InvalidConfiguration, "Could not find Custom Field '" + customFieldName + "'."));
            }

            // Each table value serves as both display name and stored value, in the order the
            // field supplies them.
            result = new LookupValuesResult(StatusCodes.Ok, customField.TableValues.Select(i => new LookupValue { Name = i, Value = i }));

            return Task.FromResult(result);
        }
    }
}
