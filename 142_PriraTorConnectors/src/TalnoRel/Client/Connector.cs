/*
 * Connects the PriraTor connector SDK to a remote document and record API. RegisterActions
 * registers two upload actions and five Search<T> browse actions. Each is built by a factory
 * lambda that receives this connector. SettingDefinitions declares five connection settings, and
 * ParseConnectionSettings reads them back by the same keys. CreatePrimeClient and
 * GetAuthenticationOptions both rely on that parser, so a malformed URL fails in both the same
 * way. TestConnection builds a client and counts fetching one attachment type as proof that the
 * settings work.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Api;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Connectors.TalnoRel.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;

namespace PriraTor.Connectors.TalnoRel.Client
{
    internal class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// These keys are shared by SettingDefinitions and ParseConnectionSettings. If one place is
        /// renamed and the other is not, the lookup asks for a key that SettingDefinitions never
        /// adds.
        /// </summary>
        private const string SERVER_URL = "ServerUrl";
        private const string USERNAME = "UserName";
        private const string PASSWORD = "Password";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";

        public string Id { get { return "TalnoRel"; } }

        public string DisplayName { get { return "TalnoRel"; } }

        public string Description { get { return "Upload documents to TalnoRel Web API"; } }

        public string DocumentationPath { get { return null; } }

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each lambda builds a new action object whenever it is invoked and passes it this
            // connector.
            actions.RegisterType<IAsyncUploadDocument, UploadJobExpenseInvoice>(() => new UploadJobExpenseInvoice(this), new ActionDescription(nameof(UploadJobExpenseInvoice), "Upload Job Expense Invoice", "Upload Job Expense Invoice"));
            actions.RegisterType<IAsyncUploadDocument, UploadJobAPInvoice>(() => new UploadJobAPInvoice(this), new ActionDescription(nameof(UploadJobAPInvoice), "Upload Accounts Payable Invoice", "Upload Accounts Payable Invoice"));

            // The ActionDescription id comes from the search class's name. nameof(Search<Job>)
            // would give the same "Search" for all five registrations.
            actions.RegisterType<IAsyncKfiBrowse, Search<Job>>(() => new Search<Job>(this, new SearchJobs()), new ActionDescription(nameof(SearchJobs), "Search Jobs", "Search Jobs"));
            actions.RegisterType<IAsyncKfiBrowse, Search<Contact>>(() => new Search<Contact>(this, new SearchContacts()), new ActionDescription(nameof(SearchContacts), "Search Contacts", "Search Contacts"));
            actions.RegisterType<IAsyncKfiBrowse, Search<WorkOrder>>(() => new Search<WorkOrder>(this, new SearchWorkOrders()), new ActionDescription(nameof(SearchWorkOrders), "Search Work Orders", "Search Work Orders"));
            actions.RegisterType<IAsyncKfiBrowse, Search<ArInvoice>>(() => new Search<ArInvoice>(this, new SearchArInvoices()), new ActionDescription(nameof(SearchArInvoices), "Search AR Invoices", "Search Accounts Receivable Invoices"));
            actions.RegisterType<IAsyncKfiBrowse, Search<User>>(() => new Search<User>(this, new SearchUsers()), new ActionDescription(nameof(SearchUsers), "Search Users", "Search Users"));
        }

        /// <summary>
        /// This method returns true unconditionally once every setting has been added.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(
                SERVER_URL,
                "Service URL",
                "The URL for the Prime API",
                ConnectorTextBoxValidations.None,
                "https://www.primeeco.tech/api.prime/v2");

            connection_settings.AddTextSetting(
                CLIENT_ID,
                "Client ID",
                "Client ID of the client registered in the authorisation server");
 
            connection_settings.AddPasswordSetting(
                CLIENT_SECRET,
                "Client Secret",
                "Secret for the client registered in the authorisation server");

            connection_settings.AddTextSetting(
                USERNAME,
                "Username",
                "The username used to login to Prime");

            // The key constant also serves as the display label here, so the label shown is
            // "Password".
            connection_settings.AddPasswordSetting(
                PASSWORD,
                PASSWORD,
                "Password used to login to Prime.");

            return true;
        }

        public PrimeClient CreatePrimeClient(IContext context, ISettings connection_settings)
        { 
            // Parsing happens first, so a malformed URL throws ArgumentException before any
            // service lookup or factory work.
            var options = ParseConnectionSettings(connection_settings);
            var authenticationHandlerFactory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
            var factory = new PrimeClientFactory(context.Logger, authenticationHandlerFactory);
            return factory.Create(options);
        }

        private ConnectionOptions ParseConnectionSettings(ISettings connection_settings)
        {
            Uri siteUrl; 

            var siteParam = connection_settings[SERVER_URL].Value;
            // Only absolute URIs are accepted. A relative value such as "api/v2" fails TryCreate,
            // and the exception message then includes the raw setting value.
            if (!Uri.TryCreate(siteParam, UriKind.Absolute, out siteUrl))
            {
                throw new ArgumentException("Service URL is not formatted correctly: Value=" + siteParam);
            }
            
            // The other four values are taken as given, and this method does no checks on them.
            return new ConnectionOptions
            {
                SiteUrl = siteUrl,
                ClientId = connection_settings[CLIENT_ID].Value,
                ClientSecret = connection_settings[CLIENT_SECRET].Value,
                Username = connection_settings[USERNAME].Value,
                Password = connection_settings[PASSWORD].Value,
            };
        }

        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            var options = ParseConnectionSettings(connection_settings);
            // This uses the same parsed options as CreatePrimeClient, so authentication and the
            // client see the same URL and credentials.
            return PrimeClientFactory.CreateOAuth2AuthenticationOptions(options);
        }

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Load adds the shared UI services. Heartbeat and Unload below do no work and simply
            // report success.
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            { 
                var client = CreatePrimeClient(context, connection_settings);
                // Only the first attachment type is read from the async sequence. If the sequence
                // is empty, FirstAsync throws, and the general catch reports that as a failed
                // test.
                var type = await client.GetAttachmentTypes(cancellation_token).FirstAsync(cancellation_token).ConfigureAwait(false);

                // The test passes only when a non-null first item comes back, and the message is
                // empty on success.
                return (type != null, string.Empty);
            }
            catch (OperationCanceledException)
            {
                // A cancellation is rethrown instead of being reported as a failed test, so the
                // caller sees it as a cancel.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, including the invalid-URL ArgumentException raised during
                // client creation, becomes false together with the exception's message.
                return (false, e.Message);
            }
        }
    }
}
