/*
 * Plugs the Blackbaud Merchant Services payment API into the connector host. It declares three
 * connection settings, registers four actions that each receive this connector instance, and
 * builds authenticated payment clients from saved settings. CreatePaymentsClient reads the
 * settings through GetAuthenticationOptions and asks the host for an OAuth2 handler factory. It
 * wraps the resulting handler in an OAuthSession and passes that, with the subscription keys, to
 * the client's message handler. TestConnection reuses that path and counts any non-null payment
 * configuration list as success. Heartbeat and Unload return success unconditionally; Load also
 * adds the shared UI services.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Blackbaud.PaymentsApi;
using PriraTor.Connectors.BlackbaudPayments.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.BlackbaudPayments.Client
{
    public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// Appears only in the setting descriptions, telling the user where the application's ID,
        /// secret and redirect URI come from.
        /// </summary>
        private const string SKYAPI_APPLICATIONS_URL = "https://developerapp.sky.blackbaud.com/applications";

        /// <summary>
        /// These three constants are setting keys: SettingDefinitions declares them and
        /// GetAuthenticationOptions reads saved values back by the same names, so they must change
        /// together.
        /// </summary>
        private const string CLIENT_ID = "ClientId";

        private const string CLIENT_SECRET = "ClientSecret";

        private const string DESKTOP_REDIRECT_URI = "RedirectUri";

        public string Id => "Backbaud.Payments";

        public string DisplayName => "Blackbaud Payments";

        public string Description => "Connector for Blackbaud Merchant Services (BBMS)";

        public string? DocumentationPath => null;

        public ActionResult Heartbeat(
            IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult Load(
            IBasicContext context,
            Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        public void RegisterActions(
            IBasicContext context,
            IConnectorActions actions)
        {
            // Each factory hands this connector to a new action instance; three actions register
            // as IKfiBrowse and AddTransaction as IAsyncUploadDocument.
            actions.RegisterType<IKfiBrowse, TokeniseCard>(
                    () => new TokeniseCard(this),
                    new ActionDescription("TokeniseCard", "Tokenise Card", "Tokenises credit card and debit card data."));

            actions.RegisterType<IKfiBrowse, TokeniseDirectDebitAccount>(
                    () => new TokeniseDirectDebitAccount(this),
                    new ActionDescription("TokeniseDirectDebitAccount", "Tokenise Direct Debit Account", "Tokenises direct debit account data."));

            actions.RegisterType<IKfiBrowse, PaymentConfigurationsLookup>(
                    () => new PaymentConfigurationsLookup(this),
                    new ActionDescription("PaymentConfigurationsLookup", "Lookup Payment Configurations", null));

            actions.RegisterType<IAsyncUploadDocument, AddTransaction>(
                    () => new AddTransaction(this),
                    new ActionDescription("AddTransaction", "Charge Credit Card or Direct Debit Account", null));
        }

        public bool SettingDefinitions(
            IContext context,
            ISettings setting_definitions)
        {
            // Every setting defaults to an empty string and the text fields use no validation, so
            // nothing here rejects an empty value.
            _ = setting_definitions.AddTextSetting(
                    CLIENT_ID,
                    "Client ID",
                    "ID for the application registered at " + SKYAPI_APPLICATIONS_URL,
                    ConnectorTextBoxValidations.None,
                    string.Empty);

            // The secret is declared as a password setting, unlike the ID and redirect URI, which
            // are plain text.
            _ = setting_definitions.AddPasswordSetting(
                CLIENT_SECRET,
                "Client Secret",
                "Secret for the application registered at " + SKYAPI_APPLICATIONS_URL,
                string.Empty);

            _ = setting_definitions.AddTextSetting(
                    DESKTOP_REDIRECT_URI,
                    "Desktop Redirect URL",
                    "Redirect URI (localhost only) for the application registered at " + SKYAPI_APPLICATIONS_URL,
                    ConnectorTextBoxValidations.None,
                    string.Empty);

            return true;
        }

        public OAuth2AuthenticationOptions GetAuthenticationOptions(
            IContext context,
            ISettings connection_settings)
        {
            // Uses the authorization-code grant against the SKY API endpoints and sends the client
            // ID and secret in a Basic authentication header; the three values are taken from the
            // settings as they are.
            return new OAuth2AuthenticationOptions
            {
                GrantType = OAuth2GrantTypes.AuthorizationCode,
                AuthorizationEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/authorization"),
                TokenEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/token"),
                ClientAuthenticationMethod = ClientAuthenticationMethods.BasicAuthenticationHeader,
                ClientId = connection_settings[CLIENT_ID].Value,
                ClientSecret = connection_settings[CLIENT_SECRET].Value,
                DesktopRedirectUri = connection_settings[DESKTOP_REDIRECT_URI].Value,
            };
        }

        public PaymentsHttpClient CreatePaymentsClient(
            IContext context,
            ISettings connection_settings)
        {
            // Each missing dependency becomes an exception; TestConnection catches these and
            // returns their message as the failure text.
            var authenticationHandlerFactory = context.GetService<IOAuth2AuthenticationHandlerFactory>()
                    ?? throw new Exception("Authentication handler factory is not available");
            var authenticationOptions = GetAuthenticationOptions(context, connection_settings)
                                        ?? throw new Exception("Authentication options are not valid");
            var authenticationHandler = authenticationHandlerFactory.Create(authenticationOptions)
                                        ?? throw new Exception("Authentication handler not resolved");
            // Nothing is cached: every call builds a fresh session, subscription and client from
            // the current settings.
            var session = new OAuthSession(authenticationHandler);
            var subscription = new ApiSubscription();
            var httpClient = new PaymentsHttpClient(
                new AuthorisationHandler(session, subscription, context.Logger));
            return httpClient;
        }

        public ActionResult Unload(
            IBasicContext context)
        {
            return ActionResult.Success;
        }

        public async Task<(bool, string)> TestConnection(
            IContext context,
            ISettings connection_settings,
            CancellationToken cancellation_token)
        {
            try
            {
                var paymentsClient = CreatePaymentsClient(context, connection_settings);
                // Any non-null result counts as a working connection; the message stays empty on
                // success.
                var paymentConfigurations = await paymentsClient.GetPaymentConfigurationsListAsync(null, cancellation_token)
                    .ConfigureAwait(false);
                return (paymentConfigurations != null, string.Empty);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown instead of being reported as a failed test, so the
                // caller sees the cancel itself.
                throw;
            }
            catch (Exception exception)
            {
                // Every other failure, including the exceptions thrown while building the client,
                // becomes false with the exception's message.
                return (false, exception.Message);
            }
        }
    }
}
