/*
 * Two-step lookup that finds a transaction code by name and returns that code's values, sorted.
 * SettingDefinitions registers the code-name setting that LookupValuesAsync reads.
 * LookupValuesAsync first gets all transaction codes and picks the first one whose name matches.
 * It then fetches the values for that code's id and orders them with NaturalComparer. Each value
 * is returned as both name and stored value. An empty name or an unknown code gives an ERROR
 * result rather than an exception. Everything runs synchronously and is wrapped in a completed
 * task.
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
    /// Returns a list of Transaction Code values. 
    /// </summary>
    class LookupTransactionCodeValues : ILookup
    {
        /// <summary>
        /// Key shared by SettingDefinitions and LookupValuesAsync. The two must agree for the
        /// entered name to be found.
        /// </summary>
        const string TRANSACTION_CODE = "TransactionCode";

        private readonly Connector _connector;

        public LookupTransactionCodeValues(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(TRANSACTION_CODE, "Transaction Code", "The transaction code to lookup.");
            return true;
        }

        public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            // Both API calls below go through this one client, which is disposed on every return
            // path, including the early error returns.
            using (AccountsPayableClient ap_client = _connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation))
            {
                string transaction_code_name = lookup_settings[TRANSACTION_CODE].Value;
                // Null and "" are rejected here. Whitespace-only names fall through to the
                // not-found check.
                if (string.IsNullOrEmpty(transaction_code_name))
                {
                    context.Logger.LogWarning($"Transaction Code name is required to lookup values.");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, $"Transaction Code name is required to lookup values."));
                }

                context.Logger.LogInformation("Getting transaction codes");
                var transaction_codes = CachedLookups.GetTransactionCodes(ap_client);

                // Matching ignores case under the current culture. If names repeat, the first code
                // returned is used.
                var matching_transaction_code = transaction_codes.FirstOrDefault(i => string.Equals(i.Name, transaction_code_name, StringComparison.CurrentCultureIgnoreCase));
                if (matching_transaction_code == null)
                {
                    context.Logger.LogWarning($"Could not find Transaction Code '{transaction_code_name}'.");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, $"Could not find Transaction Code '{transaction_code_name}'."));
                }

                // A transaction code with no id passes 0 here, because GetValueOrDefault turns a
                // null id into 0.
                var transaction_code_values = CachedLookups.GetTransactionCodeValues(matching_transaction_code.TransactionCodeId.GetValueOrDefault(), ap_client);
                // Values are ordered with NaturalComparer instead of the default string ordering.
                // The result is materialised so the sorted order is fixed before the client is
                // disposed.
                transaction_code_values = transaction_code_values.OrderBy(i => i.Value, new PriraTor.Connectors.Shared.Core.Collections.NaturalComparer()).ToList();

                // Each value's text is used as both the shown name and the stored value.
                return Task.FromResult(new LookupValuesResult(StatusCodes.OK, transaction_code_values.Select(i => new LookupValue { Name = i.Value, Value = i.Value })));
            }
        }
    }
}
