/*
 * Defines the connector. It registers lookup, search and upload actions, declares the connection
 * settings, and turns those settings into a configured PrimeClient. Each action factory receives
 * the connector itself, which lets the actions call CreatePrimeClient with the current context and
 * settings. Client creation first validates the service URL. It then combines the parsed options
 * with an OAuth2 handler factory resolved from the context. CheckUserAuth checks a connection by
 * building a client and fetching the first attachment type.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.TalnoRel.Service.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.TalnoRel.Service
{
    internal class Connector : IConnector
    {
        /// <summary>
        /// These ids are used both to declare settings and to read them back in
        /// ParseConnectionSettings, so both uses must keep the same strings.
        /// </summary>
        const string SERVER_URL = "ServerUrl";
        const string USERNAME = "UserName";
        const string PASSWORD = "Password";
        const string CLIENT_ID = "ClientId";
        const string CLIENT_SECRET = "ClientSecret";

        /// <summary>
        /// nameof produces the identifier text, so Id and DisplayName hold the same string.
        /// </summary>
        public string Id => nameof(TalnoRel);
        public string DisplayName => "TalnoRel";
        public string Description => "Upload documents to TalnoRel Web API";

        public void RegisterActions(
            IBasicContext context,
            IConnectorActions actions)
        {
            // Each registration supplies a factory delegate that builds the provider with this
            // connector, giving the provider access to CreatePrimeClient.
            actions.RegisterType<ILookup, WorkOrderLookupProvider>(
                () => new WorkOrderLookupProvider(this),
                new ActionDescription(
                    "WorkorderLookup",
                    "Lookup Work Orders",
                    "Lookup Work Orders"));

            actions.RegisterType<ILookup, ContactLookupProvider>(
                () => new ContactLookupProvider(this),
                new ActionDescription(
                    "ContactLookup",
                    "Lookup Contacts",
                    "Lookup Contacts"));

            actions.RegisterType<ILookup, JobLookupProvider>(
                () => new JobLookupProvider(this),
                new ActionDescription(
                    "JobLookup",
                    "Lookup Jobs",
                    "Lookup Jobs"));

            // The generic Search type is paired with a separate search definition object, and the
            // action id comes from nameof of that definition class.
            actions.RegisterType<ISearch, Search<Job>>(
                () => new(this, new SearchJobs()),
                new ActionDescription(
                    nameof(SearchJobs),
                    "Search Jobs",
                    "Search Jobs"));

            actions.RegisterType<ISearch, Search<Contact>>(
                () => new(this, new SearchContacts()),
                new ActionDescription(
                    nameof(SearchContacts),
                    "Search Contacts",
                    "Search Contacts"));

            actions.RegisterType<ISearch, Search<WorkOrder>>(
                () => new(this, new SearchWorkOrders()),
                new ActionDescription(
                    nameof(SearchWorkOrders),
                    "Search Work Orders",
                    "Search Work Orders"));

            actions.RegisterType<ISearch, Search<ArInvoice>>(
                () => new(this, new SearchArInvoices()),
                new ActionDescription(
                    nameof(SearchArInvoices),
                    "Search AR Invoices",
                    "Search Accounts Receivable Invoices"));

            // The upload action ids are plain literals, so changing one changes the id under which
            // the action is registered.
            actions.RegisterType<IUpload, ApInvoiceUploadProvider>(
                () => new ApInvoiceUploadProvider(this),
                new ActionDescription(
                    "APUpload",
                    "Upload AP Invoice",
                    "Upload AP Invoice"));

            actions.RegisterType<IUpload, BuiltinExpenseInvoiceUploadProvider>(
                () => new BuiltinExpenseInvoiceUploadProvider(this),
                new ActionDescription(
                    "BuiltExpenseUpload",
                    "Builtin Upload Expense Invoice",
                    "Builtin Upload Expense Invoice"));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            // The fifth argument supplies a default service address, used when the user leaves the
            // field untouched.
            connection_settings.AddTextSetting(
                SERVER_URL,
                "Service URL",
                "The URL for the Prime API",
                default,
                "https://www.primeeco.tech/api.prime/v2");

            connection_settings.AddTextSetting(
                CLIENT_ID,
                "Client ID",
                "Client ID of the client registered in the authorisation server");

            // The client secret and the password are declared as password settings, while the
            // other three are plain text settings.
            connection_settings.AddPasswordSetting(
                CLIENT_SECRET,
                "Client Secret",
                "Secret for the client registered in the authorisation server");

            connection_settings.AddTextSetting(
                USERNAME,
                "Username",
                "The username used to login to Prime");

            connection_settings.AddPasswordSetting(
                PASSWORD,
                PASSWORD,
                "Password used to login to Prime.");

            return true;
        }

        /// <summary>
        /// Builds a new client on every call. The caller owns the returned client; the upload
        /// provider disposes it through a using declaration.
        /// </summary>
        public PrimeClient CreatePrimeClient(
            IContext context,
            ISettings connection_settings)
        {
            var options = ParseConnectionSettings(connection_settings);

            // The OAuth2 handler factory comes from the context's services and is passed to the
            // client factory along with the context logger.
            var auth_handler_factory = context
                .GetService<IOAuth2AuthenticationHandlerFactory>();

            var factory = new PrimeClientFactory(
                context.Logger,
                auth_handler_factory);

            return factory.Create(options);
        }

        /// <summary>
        /// Only the service URL is validated. It must parse as an absolute URI, so a relative value
        /// such as "api/v2" makes TryCreate fail and throws ArgumentException. The other four
        /// values are copied as they are.
        /// </summary>
        private ConnectionOptions ParseConnectionSettings(ISettings connection_settings)
        {
            string url = connection_settings[SERVER_URL].Value;

            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? site_url))
            {
                throw new ArgumentException(
                    $"Service URL is not formatted correctly: Value={url}");
            }

            return new ConnectionOptions
            {
                SiteUrl = site_url,
                ClientId = connection_settings[CLIENT_ID].Value,
                ClientSecret = connection_settings[CLIENT_SECRET].Value,
                Username = connection_settings[USERNAME].Value,
                Password = connection_settings[PASSWORD].Value,
            };
        }

        /// <summary>
        /// Always reports healthy without contacting the remote service.
        /// </summary>
        public bool Heartbeat(IBasicContext context)
        {
            return true;
        }

        public bool InteractiveAuthorisationParameters(
            IContext context,
            ISettings connection_settings,
            InteractiveAuthorisationParameters authorisation_parameters)
        {
            // Declares that no interactive sign-in step is needed; credentials are taken from the
            // connection settings.
            authorisation_parameters.Type =
                InteractiveAuthorisationTypes.NoAuthorisation;

            return true;
        }

        public ActionResult CheckUserAuth(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation)
        {
            try
            {
                var client = CreatePrimeClient(context, connection_settings);

                // The method is synchronous, so it blocks on the async enumeration. The result is
                // discarded: success only means the request completed without throwing. A default
                // cancellation token is passed, so this call cannot be cancelled.
                var results = client
                    .GetAttachmentTypes(default)
                    .FirstOrDefaultAsync()
                    .GetAwaiter()
                    .GetResult();

                return new ActionResult(StatusCodes.Successful);
            }
            catch (Exception ex)
            {
                // Any failure, including an invalid service URL from ParseConnectionSettings, is
                // reported as a Failure result carrying the exception message.
                return new ActionResult(StatusCodes.Failure, ex.Message);
            }
        }

        /// <summary>
        /// Registers no services; loading and unloading both report success unconditionally.
        /// </summary>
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
