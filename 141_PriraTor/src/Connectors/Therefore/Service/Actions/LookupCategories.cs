/*
 * Offers the categories of a connection as lookup values, using each category name both as the
 * display name and as the stored value. LookupValuesAsync follows the same steps as the case
 * definition lookup: create a client through the shared Connector, fetch all categories, sort them
 * by name and return them. Logon failures, client errors and exceptions are turned into results
 * carrying a status and messages.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Therefore.Library;

namespace PriraTor.Connectors.Therefore.Service.Actions
{
    internal class LookupCategories : ILookup
    {
        private readonly Connector _connector;
        public LookupCategories(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// No settings are registered, because the whole category list is returned regardless of
        /// input.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            return true;
        }

        public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);
                if (result.Status != StatusCodes.OK)
                {
                    context.Logger.LogWarning($"Error logging on");
                    return Task.FromResult(new LookupValuesResult(result.Status, new[] { "Error logging on" }.Concat(result.Errors)));
                }

                var clientResult = client.GetCategories();
                if (!clientResult.Success)
                {
                    context.Logger.LogWarning(clientResult.ErrorMessage);
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, clientResult.ErrorMessage));
                }

                // A null name becomes an empty string as the value, and the default string
                // comparer sorts null names first. A null list from the client becomes an empty
                // successful result.
                var categories = clientResult.Value
                    ?.OrderBy(category => category.Name)
                    .Select(category => new LookupValue
                    {
                        Name = category.Name,
                        Value = category.Name ?? ""
                    });

                return Task.FromResult(new LookupValuesResult(StatusCodes.OK, categories ?? Enumerable.Empty<LookupValue>()));
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return Task.FromResult(new LookupValuesResult(StatusCodes.Error, ex.Message));
            }
        }
    }
}
