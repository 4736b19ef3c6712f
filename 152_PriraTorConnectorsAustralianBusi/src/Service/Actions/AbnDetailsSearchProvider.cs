/*
 * Looks up a single business entity in the Australian Business Register, using the value typed
 * into the ABN/ACN field, and exposes it as a search action. SettingDefinitions declares a
 * display-format setting, and GetSearchTypesAsync advertises one search type with one equality
 * filter. SearchNodesAsync runs the query: it takes the first filter value, calls the register's
 * ABN search through a client from the shared Connector, and turns a business-entity reply into
 * one search node whose properties come from the display format. Exception replies, other reply
 * types and thrown exceptions all become System_Error results.
 */
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;
using PriraTor.Connectors.AustralianBusinessRegister.Common;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace PriraTor.Connectors.AustralianBusinessRegister.Service.Actions
{
    internal class AbnDetailsSearchProvider : ISearch
    {
        /// <summary>
        /// Key under which the display format is declared in SettingDefinitions and read from
        /// search_settings in SearchNodesAsync, so the two uses must stay identical.
        /// </summary>
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";

        /// <summary>
        /// Shared connector that supplies the authentication GUID check and the service client; it
        /// is set once in the constructor.
        /// </summary>
        private readonly Connector _connector;

        public AbnDetailsSearchProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares one free-text setting whose default "{ASICNumber}" is a placeholder template;
        /// SearchNodesAsync passes whatever is stored here to the placeholder replacer along with
        /// the returned entity. Always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(DISPLAY_VALUE_FORMAT, 
                "Display Value Format", 
                "Specify the format to use for the display value returned from the selected item (ie. \"{ASICNumber}\")",
                TextBoxValidations.None,
                "{ASICNumber}");

            return true;
        }
        /// <summary>
        /// Returns an already completed, fixed result without contacting the service; the settings,
        /// authorisation and cancellation token are not used.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, System.Threading.CancellationToken cancellation_token)
        {
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success,
                                                            new[]
                                                            {
                                                                new SearchType("BusinessEntity",
                                                                               "Business Entity",
                                                                               null)
                                                                {
                                                                    // The only field offers Equal alone, so
                                                                    // SearchNodesAsync reads just the first filter's
                                                                    // value and never looks at its operator.
                                                                    Fields =
                                                                    {
                                                                        new SearchField("ABN/ACN",
                                                                                        "ABN or ACN",
                                                                                        new []
                                                                                        {
                                                                                            FilterOperators.Equal
                                                                                        })
                                                                    }
                                                                }
                                                            }));
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                // Without a GUID no request is made and the call ends at once with System_Error.
                if (!_connector.GetAuthenticationGuid(context, connection_settings, out var guid))
                {
                    return new SearchNodesResult(StatusCodes.System_Error, "A valid Authentication GUID is required");
                }

                // A missing query, missing filters or an empty filter list all yield null, which
                // is passed to the service as it is; filters after the first are ignored.
                string search_value = search_query?.Filters?.FirstOrDefault()?.Value;

                // The client is disposed when this block exits, including on each of the early
                // returns below.
                using (var client = _connector.CreateServiceClient(context))
                {
                    context.Logger.LogInformation("Executing ABR search: Method=SearchByABNv201408Async Value=" + search_value);
                    // The reply's payload item can be one of several types, so the type tests
                    // below decide the outcome.
                    var response_body = (await client.SearchByABNv201408Async(search_value, "N", guid).ConfigureAwait(false)).ABRPayloadSearchResults.response.Item;

                    // A service-side exception reply is logged and returned with both its code and
                    // its description in the message.
                    if (response_body is ResponseException responseException)
                    {
                        context.Logger.LogWarning($"Search failed: Code='{responseException.exceptionCode}' Description='{responseException.exceptionDescription}'");
                        return new SearchNodesResult(StatusCodes.System_Error, $"Search failed: Code='{responseException.exceptionCode}' Description='{responseException.exceptionDescription}'");
                    }

                    // Only a business-entity reply produces a result, and then it is always
                    // exactly one node.
                    if (response_body is ResponseBusinessEntity201408 responseBusinessEntity)
                    {
                        var replacer = new ObjectPlaceholderReplacer(context.Logger);

                        context.Logger.LogInformation("Found business entity: ASICNumber=" + responseBusinessEntity.ASICNumber);

                        // Id and Name take the first ABN identifier and the first business name;
                        // either one is null if its list is missing or empty.
                        var node = new SearchNode()
                        {
                            Id = responseBusinessEntity?.ABN?.FirstOrDefault()?.identifierValue,
                            Name = responseBusinessEntity?.businessName?.FirstOrDefault()?.organisationName,
                            Properties = replacer.GenerateMatchesDictionary(search_settings[DISPLAY_VALUE_FORMAT].Value, responseBusinessEntity),
                        };

                        return new SearchNodesResult(StatusCodes.Success, new[] { node });
                    }

                    // Any other payload type is reported by its type name rather than parsed.
                    context.Logger.LogWarning("Unexpected response type: " + response_body.GetType().Name);
                    return new SearchNodesResult(StatusCodes.System_Error, "Unexpected response type: " + response_body.GetType().Name);
                }
            }
            catch (Exception ex)
            {
                // Any thrown exception, including a null somewhere in the reply chain above,
                // becomes a System_Error result carrying only its message, while the full text
                // goes to the log.
                context.Logger.LogWarning(ex, ex.ToString());
                return new SearchNodesResult(StatusCodes.System_Error, ex.Message);
            }
        }
    }
}
