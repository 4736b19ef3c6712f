    /*
     * Fills a lookup with the enterprise's Box metadata templates: it builds a client from the
     * connection settings and authorisation, requests the templates, and returns them sorted by
     * template key, with display name as Name and key as Value. Logon failures, failed requests
     * and thrown exceptions are all logged as warnings and returned as a result status instead of
     * propagating.
     */
    using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Box.Service.Actions
{
    internal class LookupMetadataType : ILookup
    {
        private readonly Connector _connector;

        public LookupMetadataType(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Always returns true without reading either argument.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            return true;
        }

        public async System.Threading.Tasks.Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings,
                                                                                       ClientAuthorisation client_authorisation, ISettings lookup_settings,
                                                                                       System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                // The status decides whether the out client may be used; it is only touched after
                // an OK status.
                var status = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);

                if (status.Status != StatusCodes.OK)
                {
                    context.Logger.LogWarning("Error logging on");
                    // The logon status code is kept, and a fixed "Error logging on" message is put
                    // ahead of any errors CreateClient reported.
                    return new LookupValuesResult(status.Status, new[] { "Error logging on" }.Concat(status.Errors));
                }

                var ret = await client.GetEnterpriseMetadataTemplatesAsync().ConfigureAwait(false);

                if (!ret.Success)
                {
                    context.Logger.LogWarning(ret.ErrorMessage);
                    // status is OK at this point, so a failed template request is returned with an
                    // Error status and only the error message.
                    return new LookupValuesResult(StatusCodes.Error, ret.ErrorMessage);
                }

                // A null template list becomes an empty OK result; keys "b" and "a" come out as
                // "a" then "b".
                return new LookupValuesResult(StatusCodes.OK, (ret.Value ?? []).OrderBy(x => x.TemplateKey).Select(x => new LookupValue { Name = x.DisplayName, Value = x.TemplateKey, }));
            }
            catch (Exception ex)
            {
                // Catches exceptions from client creation and the awaited request alike, logging
                // the full text but returning only the message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.Error, ex.Message);
            }
        }
    }
}
