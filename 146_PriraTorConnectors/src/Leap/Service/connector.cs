/*
 * Plugs the LEAP connector into the SDK. It registers the browse, lookup, search and upload
 * actions, declares the API domain and redirect URI settings, and supplies OAuth2
 * authorisation-code parameters. Load creates the LeapClientFactory that CreateClient depends on,
 * and Unload or Dispose drops it. CreateClient turns the settings and the stored OAuth token into
 * a LeapClient and maps a missing token or API failures to status codes. CheckUserAuth builds a
 * client this way and then makes one tax code request to prove the token works.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Leap.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.Service
{
    public class Connector : IConnector, IDisposable
    {
        public string Id { get; } = "Leap";
        public string DisplayName { get; } = "LEAP";
        public string Description { get; } = "Adds connectivity for LEAP Legal Software";

        private const string API_DOMAIN = "ApiDomain";
        private const string REDIRECT_URI = "RedirectUri";

        /// <summary>
        /// Holds a value only between Load and Dispose. CreateClient calls it without a null check,
        /// so outside that window the Create call throws and is reported as StatusCodes.Error.
        /// </summary>
        private LeapClientFactory _clientFactory = null;

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each call of a factory lambda builds a new action object. All but LookupDocTypes
            // receive this connector so they can create clients through it.
            actions.RegisterType<IBrowse, BrowseMattersFolders>(() => new BrowseMattersFolders(this), new ActionDescription("BrowseMattersFolders", "Browse for Matters and/or Folders", "Browse for matter and/or folders."));
            actions.RegisterType<ILookup, LookupDocTypes>(() => new LookupDocTypes(), new ActionDescription("LookupDocTypes", "Lookup Document Types", "Lookup a Document Type."));
            actions.RegisterType<ILookup, LookupCostRecoveryTaskCodes>(() => new LookupCostRecoveryTaskCodes(this), new ActionDescription("LookupCostRecoveryTaskCodes", "Lookup Cost Recovery Task Codes", "Lookup a Cost Recovery Task Code."));
            actions.RegisterType<ILookup, LookupStaff>(() => new LookupStaff(this), new ActionDescription("LookupStaff", "Lookup Staff", "Lookup a Staff Member."));
            actions.RegisterType<ILookup, LookupTaxCodes>(() => new LookupTaxCodes(this), new ActionDescription("LookupTaxCodes", "Lookup Tax Codes", "Lookup a Tax Code."));
            actions.RegisterType<ISearch, Search<SearchSettings>>(() => new Search<SearchSettings>(this, new SearchCards()), new ActionDescription("SearchCards", "Search for Cards", "Search for a Card."));
            actions.RegisterType<ISearch, Search<SearchSettings>>(() => new Search<SearchSettings>(this, new SearchMatters()), new ActionDescription("SearchMatters", "Search for Matters", "Search for a Matter."));
            actions.RegisterType<ISearch, Search<SearchSettings>>(() => new Search<SearchSettings>(this, new SearchStaff()), new ActionDescription("SearchStaff", "Search Staff", "Search for a Staff Member."));
            actions.RegisterType<ISearch, Search<SearchFeesSettings>>(() => new Search<SearchFeesSettings>(this, new SearchFees()), new ActionDescription("SearchFees", "Search Fees", "Search for a Fee."));
            actions.RegisterType<IUpload, DocumentUpload>(() => new DocumentUpload(this), new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document."));
            actions.RegisterType<IUpload, CreateOutlookTaskUpload>(() => new CreateOutlookTaskUpload(this), new ActionDescription("CreateOutlookTaskUpload", "Create Outlook Task", "Create an Outlook Task for a matter and/or document."));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            // Both the default and the allowed values come from ApiDomains, so the stored name is
            // one that ParseConnectionSettings resolves through ApiDomains.GetByName.
            connection_settings.AddListSetting(API_DOMAIN, "Api Domain", "The API Domain to use, default is " + ApiDomains.Australia.Name + ".", ApiDomains.Australia.Name, ApiDomains.AllNames);
            connection_settings.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI of the application registered on LEAP", TextBoxValidations.None, "http://localhost");

            return true;
        }

        private record Settings
        {
            public Uri ServiceUrl { get; init; }
            public string ApiKey { get; init; }
            public string ClientId { get; init; }
            public string ClientSecret { get; init; }
            public string RedirectUri { get; set; }
        }

        private Settings ParseConnectionSettings(ISettings connection_settings)
        {
            // The selected domain supplies the address, API key and client credentials; only the
            // redirect URI is read directly from the settings.
            var api_domain = ApiDomains.GetByName(connection_settings[API_DOMAIN].Value);

            return new Settings
            {
                ServiceUrl = api_domain.BaseAddress,
                ApiKey = api_domain.ApiKey,
                ClientId = api_domain.ClientId,
                ClientSecret = api_domain.ClientSecret,
                RedirectUri = connection_settings[REDIRECT_URI].Value,
            };
        }


        /// <summary>
        /// Returns a status rather than throwing. On OK a client is set in client, and the caller
        /// owns and must dispose it. On AuthRequired, Unauthorised or Error, client stays null and
        /// error_message holds the reason.
        /// </summary>
        internal StatusCodes CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out LeapClient client, out string error_message, int max_results = 0)
        {
            client = null;
            error_message = null;

            var initialized = false;

            var settings = ParseConnectionSettings(connection_settings);

            try
            {
                // A missing OAuth object or an empty token stops here before any client is built.
                // A present but expired token passes this check and is only caught by a later 401.
                if (String.IsNullOrEmpty(client_authorisation.OAuth?.AccessToken))
                {
                    context.Logger.LogWarning("Client requires OAuth authorisation");
                    error_message = "Client requires OAuth authorisation";
                    return StatusCodes.AuthRequired;
                }

                try
                {
                    // The handler keeps client_authorisation and reads its token on each
                    // GetTokenAsync call.
                    var authentication_handler = new OAuthAuthenticationHandler(client_authorisation);
                    client = _clientFactory.Create(settings.ServiceUrl, settings.ApiKey, authentication_handler);

                    initialized = true;

                    return StatusCodes.OK;
                }
                catch (AggregateException aggregate_exception)
                {
                    // Rethrowing the first inner exception of the flattened aggregate lets the
                    // status-code filters below match an ApiException instead of the wrapper.
                    throw aggregate_exception.Flatten().InnerException;
                }

            }
            catch (ApiException a_ex) when (a_ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                context.Logger.LogWarning(a_ex, a_ex.ToString());
                error_message = a_ex.Message;
                return StatusCodes.AuthRequired;
            }
            catch (ApiException a_ex) when (a_ex.StatusCode == HttpStatusCode.Forbidden)
            {
                context.Logger.LogWarning(a_ex, a_ex.ToString());
                error_message = a_ex.Message;
                return StatusCodes.Unauthorised;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
                return StatusCodes.Error;
            }
            finally
            {
                // Disposal happens only while initialized is still false; on the OK path the
                // client is left open for the caller.
                if (!initialized)
                {
                    client?.Dispose();
                }
            }
        }


        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            var settings = ParseConnectionSettings(connection_settings);

            // Authorisation-code flow: the authorise and token endpoints are fixed, while the
            // redirect URI and client credentials come from the parsed settings.
            authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
            authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters();
            authorisation_parameters.OAuth2.AuthorizationEndpointUri = new Uri("https://auth.leap.services/oauth/authorize");
            authorisation_parameters.OAuth2.TokenEndpointUri = new Uri("https://auth.leap.services/oauth/token");
            authorisation_parameters.OAuth2.RedirectUri = settings.RedirectUri;
            authorisation_parameters.OAuth2.ClientId = settings.ClientId;
            authorisation_parameters.OAuth2.ClientSecret = settings.ClientSecret;
            authorisation_parameters.OAuth2.GrantType = OAuth2GrantTypes.AuthorizationCode;
            // OAuth2 scopes are space-separated, so the entries of Constants.SCOPE are joined with
            // single spaces.
            authorisation_parameters.OAuth2.Scope = String.Join(" ", Constants.SCOPE);

            return true;
        }

        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            LeapClient client = null;

            try
            {
                var res = CreateClient(context, connection_settings, client_authorisation, out client, out var error_message);

                // Any non-OK status is passed on with CreateClient's message, and no request is
                // made.
                if (res != StatusCodes.OK)
                {
                    return new ActionResult(res, error_message);
                }

                try
                {
                    // One tax code request serves as the token check: its result is ignored, and
                    // only whether it throws matters. GetAwaiter().GetResult() blocks until the
                    // request ends.
                    client.TaxcodesGetAsync().GetAwaiter().GetResult();
                }
                catch (AggregateException aggregate_exception)
                {
                    throw aggregate_exception.Flatten().InnerException;
                }

                return new ActionResult(StatusCodes.OK, null);
            }
            catch (ApiException a_ex) when (a_ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                context.Logger.LogWarning(a_ex, a_ex.ToString());
                return new ActionResult(StatusCodes.AuthRequired, a_ex.Message);
            }
            catch (ApiException a_ex) when (a_ex.StatusCode == HttpStatusCode.Forbidden)
            {
                context.Logger.LogWarning(a_ex, a_ex.ToString());
                return new ActionResult(StatusCodes.Unauthorised, a_ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, ex.Message);
            }
            finally
            {
                // Unlike in CreateClient, the client is disposed on every path, including success,
                // because it exists only for this probe.
                client?.Dispose();
            }
        }

        public bool Heartbeat(IBasicContext context)
        {
            // Reports healthy without making any request.
            return true;
        }

        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Must run before CheckUserAuth or any action builds a client.
            _clientFactory = new LeapClientFactory(context.Logger);

            return true;
        }

        public bool Unload(IBasicContext context)
        {
            Dispose();

            return true;
        }

        public void Dispose()
        {
            // Only the reference is dropped and the factory itself is not disposed; CreateClient
            // fails until Load runs again.
            _clientFactory = null;
        }
    }
}
