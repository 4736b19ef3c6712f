/*
 * Lists the values belonging to one transaction code for a lookup. SettingDefinitions registers a
 * text setting holding the code's name, and LookupValuesAsync reads it back under the same key. It
 * opens an accounts payable client, finds the named code among those from CachedLookups, then
 * fetches that code's values by its id. It sorts them with NaturalComparer and returns them, or
 * returns InvalidConfiguration when the name is empty or unmatched. Everything runs synchronously
 * inside an already completed Task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions
{
    internal class LookupTransactionCodeValues : ILookup
    {
        /// <summary>
        /// Setting key written in SettingDefinitions and read back in LookupValuesAsync.
        /// </summary>
        private const string TransactionCode = nameof(TransactionCode);
        private readonly Connector _connector;

        public LookupTransactionCodeValues(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings lookupSettings)
        {
            lookupSettings.AddTextSetting(TransactionCode, "Transaction Code", "The transaction code to lookup.", TextBoxValidations.None);
            return true;
        }

        // ReSharper disable once CognitiveComplexity
        public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
            ISettings lookupSettings, CancellationToken cancellationToken)
        {
            LookupValuesResult result;

            // Created before validation; the using declaration disposes it on every return path.
            using var client = _connector.CreateAccountsPayableClient(context, connectionSettings, clientAuthorisation);

            string transactionCodeName = lookupSettings[TransactionCode].Value;

            // Only null or empty is rejected here; a whitespace-only name reaches the search and
            // gets the not-found result.
            if (string.IsNullOrEmpty(transactionCodeName))
            {
                context.Logger.LogWarning("Transaction Code name is required to lookup values.");
                return Task.FromResult(new LookupValuesResult(StatusCodes.InvalidConfiguration, "Transaction Code name is required to lookup values."));
            }

            context.Logger.LogInformation("Getting transaction codes");
            var transactionCodes = CachedLookups.GetTransactionCodes(client);

            // Case-insensitive current-culture match on the name; with duplicate names the first
            // code returned is used.
            var transactionCode = transactionCodes.FirstOrDefault(i => string.Equals(i.Name, transactionCodeName, StringComparison.CurrentCultureIgnoreCase));

            if (transactionCode == null)
            {
                context.Logger.LogWarning("Could not find Transaction Code '" + transactionCodeName + "'.");
                return Task.FromResult(new LookupValuesResult(StatusCodes.InvalidConfiguration, "Could not find Transaction Code '" + transactionCodeName + "'."));
            }

            // A code with no id passes the id type's default value rather than failing here.
            var transactionCodeValues = CachedLookups.GetTransactionCodeValues(transactionCode.TransactionCodeId.GetValueOrDefault(), client);

            // Sorts on the Value text with NaturalComparer; ToList materialises the order once
            // before projection.
            transactionCodeValues = transactionCodeValues.OrderBy(i => i.Value, new NaturalComparer()).ToList();

            // Each value string is used as both the display name and the stored value.
            result = new LookupValuesResult(StatusCodes.Ok, transactionCodeValues.Select(i => new LookupValue { Name = i.Value, Value = i.Value }));

            return Task.FromResult(result);
        }
    }
}
