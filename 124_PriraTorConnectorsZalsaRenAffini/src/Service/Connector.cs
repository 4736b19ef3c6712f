/*
 * Registers the connector's browse, lookup, search and upload actions and declares three
 * connection settings. It also turns those settings into an AffinityClient used by every action.
 * Each registered factory captures this instance, so the actions call back into CreateClient to
 * get a client for their work. CheckUserAuth follows the same path and proves the credentials with
 * a one-row document types request. The setting-name constants are used both to declare settings
 * and to read them back, which keeps the two in step. Authorisation is non-interactive, and the
 * lifecycle hooks only report success.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service
{
    public class Connector : IConnector
    {
        /// <summary>
        /// Keys under which the settings are declared and later read; the display names for
        /// Username and Password reuse them.
        /// </summary>
        private const string SERVICE_URL = "ServiceUrl";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";

        public string Id { get; } = "ZalsaRen.Affinity";
        public string DisplayName { get; } = "ZalsaRen Affinity";
        public string Description { get; } = "ZalsaRen Affinity Connector";

        /// <summary>
        /// Every factory binds its new action to this connector. The ActionDescription id is what
        /// tells registrations of the same interface apart.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Browse
            actions.RegisterType<IBrowse, Actions.BrowseDocumentProfiles>(
                () => { return new Actions.BrowseDocumentProfiles(this); }, 
                new ActionDescription("BrowseDocumentProfiles", "Browse Document Profiles", "Browse for a Document Profile.") { }
            );

            actions.RegisterType<IBrowse, Actions.BrowseDocumentTypes>(
                () => { return new Actions.BrowseDocumentTypes(this); },
                new ActionDescription("BrowseDocumentTypes", "Browse Document Types", "Browse for a Document Type.") { }
            );

            actions.RegisterType<IBrowse, Actions.BrowseEmployees>(
                () => { return new Actions.BrowseEmployees(this); },
                new ActionDescription("BrowseEmployees", "Browse for Employees", "Browse for an Employee.") { }
            );

            // Lookup
            actions.RegisterType<ILookup, LookupDocumentTypes>(
                () => { return new LookupDocumentTypes(this); }, new ActionDescription("LookupDocumentTypes", "Lookup Document Types", "Lookup document types list.") { }
            );

            actions.RegisterType<ILookup, LookupEmployees>(
                () => { return new LookupEmployees(this); }, new ActionDescription("LookupEmployees", "Lookup Employees", "Lookup employees list.") { }
            );

            // Search
            actions.RegisterType<ISearch, SearchAction>(
                () => { return new SearchAction(this, new SearchClients()); }, new ActionDescription("SearchClients", "Search Clients", "Search for a Client.") { }
            );

            // SearchAction is registered seven times under the same interface and type. Only the
            // strategy object passed in and the description id differ, so another search needs its
            // own strategy and a unique id.
            actions.RegisterType<ISearch, SearchAction>(
                () => { return new SearchAction(this, new SearchDocumentProfiles()); }, new ActionDescription("SearchDocumentProfiles", "Search Document Profiles", "Search for a Document Profile.") { }
            );

            actions.RegisterType<ISearch, SearchAction>(
                () => { return new SearchAction(this, new SearchDocumentTypes()); }, new ActionDescription("SearchDocumentTypes", "Search Document Types", "Search for a Document Type.") { }
            );

            actions.RegisterType<ISearch, SearchAction>(
                () => { return new SearchAction(this, new SearchDocuments()); }, new ActionDescription("SearchDocuments", "Search Documents", "Search for a Document.") { }
            );

            actions.RegisterType<ISearch, SearchAction>(
                () => { return new SearchAction(this, new SearchEmployees()); }, new ActionDescription("SearchEmployees", "Search Employees", "Search for an Employee.") { }
            );

            actions.RegisterType<ISearch, SearchAction>(
                () => { return new SearchAction(this, new SearchMatters()); }, new ActionDescription("SearchMatters", "Search Matters", "Search for a Matter.") { }
            );

            actions.RegisterType<ISearch, SearchAction>(
                () => { return new SearchAction(this, new SearchPhoneBooks()); }, new ActionDescription("SearchPhoneBooks", "Search Phone Books", "Search for a Phone Book.") { }
            );

            // Upload
            actions.RegisterType<IUpload, DocumentUpload>(
                () => { return new DocumentUpload(this); }, 
                new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document.") { }
            );
        }

        /// <summary>
        /// All settings have empty defaults and nothing is validated here, so a missing or bad URL
        /// first shows up when CreateClient parses it.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(
                name: SERVICE_URL, 
                displayName: "Service URL", 
                description: "Service URL for ZalsaRen Affinity", 
                validation: Sdk.Service.TextBoxValidations.None, 
                defaultValue: "");
            
            connection_settings.AddTextSetting(
                name: USERNAME, 
                displayName: USERNAME, 
                description: "Username of the user account on the ZalsaRen Affinity server", 
                validation: Sdk.Service.TextBoxValidations.None, 
                defaultValue: "");
            
            // Declared through AddPasswordSetting rather than as a plain text setting, unlike the
            // other two.
            connection_settings.AddPasswordSetting(
                name: PASSWORD, 
                displayName: PASSWORD, 
                description: "Password of the user account on the ZalsaRen Affinity server", 
                defaultValue: "");

            return true;
        }

        /// <summary>
        /// Reports failure through its return value instead of throwing. Any exception while
        /// reading settings, parsing the URL or constructing the client is logged and mapped to
        /// ERROR_CANT_CONNECT with the exception's message. client is non-null only when SUCCESS is
        /// returned. max_results defaults to 200; CheckUserAuth passes 200 explicitly and browse
        /// passes its own value.
        /// </summary>
        internal StatusCodes CreateClient(IContext context, ISettings connection_settings, out AffinityClient client, out string error_message, int max_results = 200)
        {
            // Out parameters must be assigned on every path, including the catch block.
            client = null;
            error_message = null;
            try
            {
                // new Uri throws for a relative or malformed address, which lands in the catch
                // below.
                var settings = new ConnectionSettings()
                {
                    ServiceUrl = new Uri((connection_settings[SERVICE_URL]).Value),
                    Username = (connection_settings[USERNAME]).Value,
                    Password = (connection_settings[PASSWORD]).Value,
                };

                client = new AffinityClient(context.Logger, settings, max_results);

                return StatusCodes.SUCCESS;
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                client?.Dispose();
                error_message = e.Message;
                return StatusCodes.ERROR_CANT_CONNECT;
            }
        }

        /// <summary>
        /// Declares no interactive authorisation; CreateClient reads credentials only from the
        /// connection settings.
        /// </summary>
        public bool InteractiveAuthorisationParameters(
            IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
            return true;
        }

        /// <summary>
        /// client_authorisation is not used; the check rests entirely on the stored username and
        /// password.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            try
            {
                // If client creation fails, no API call is made and that status and message are
                // returned as they are.
                var status = CreateClient(context, connection_settings, out var client, out var error_message, 200);
                if (status == StatusCodes.SUCCESS)
                {
                    // Validate credentials by making a single API call
                    var request = new Models.Requests.BasePaginatedRequest()
                    {
                        Page = 1,
                        FetchRows = 1
                    };

                    // Blocks on the asynchronous call because this method is synchronous; page 1
                    // with FetchRows 1 keeps the response to at most one row.
                    var response = client.ListDocumentTypesAsync(request).GetAwaiter().GetResult();

                    // Only BadRequest is treated as invalid credentials; every other non-success
                    // status is reported as ERROR_CANT_CONNECT.
                    switch (response.StatusCode)
                    {
                        case Apis.StatusCodes.Success:
                            return new ActionResult(StatusCodes.SUCCESS);
                        case Apis.StatusCodes.BadRequest:
                            return new ActionResult(StatusCodes.ERROR_AUTH_INVALID, response.ErrorMessage);
                        default:
                            return new ActionResult(StatusCodes.ERROR_CANT_CONNECT, response.ErrorMessage);
                    }
                }
                return new ActionResult(status, error_message);
            }
            catch (Exception e)
            {
                // An exception from the blocked call surfaces here and is reported as a connection
                // failure with its message.
                context.Logger.LogWarning(e, e.ToString());
                return new ActionResult(StatusCodes.ERROR_CANT_CONNECT, e.Message);
            }
        }

        /// <summary>
        /// Always reports healthy without contacting the server; Load registers no services and
        /// Unload releases nothing.
        /// </summary>
        public bool Heartbeat(IBasicContext context)
        {
            return true;
        }
        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            return true;
        }
        public bool Unload(IBasicContext context)
        {
            return true;
        }
    }
}
