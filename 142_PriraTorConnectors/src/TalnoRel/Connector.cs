/*
 * Registers the lookup, search and upload actions, declares the server URL and credential
 * settings, and builds a PrimeClient from them. Each action gets this connector and calls
 * CreatePrimeClient for every use, so no client or token outlives the call that made it, and the
 * connector keeps no state. Token handling is delegated: the client asks an authentication handler
 * factory for handlers. The nested adapters satisfy that request with the web app's OAuth2 handler
 * factory, translating options, handlers and tokens between the two OAuth2 interface families.
 * CheckUserAuthAsync proves the settings by building a client and reading attachment types.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Actions;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Auth = PriraTor.Integrations.Authentication.OAuth2;
using WebAuth = PriraTor.WebApps.Connectors.Authentication.OAuth2;

namespace PriraTor.Connectors.TalnoRel;

/// <summary>
/// Missing from the shipped part: the web-app connector (loaded by the web app, 038) that the web-app actions
/// (PriraTor.Connectors.TalnoRel.Actions) are written for. It registers them as the service connector registers its
/// own, defines the same connection settings, and builds their client as the other connectors do: the user signs in
/// with the password grant through the web app's OAuth2 handler factory.
/// </summary>
public class Connector : IConnector
{
    /// <summary>
    /// The same keys define the settings and read them in CreatePrimeClient, so renaming one loses
    /// the values saved under the old key.
    /// </summary>
    private const string SERVER_URL = "ServerUrl";
    private const string USERNAME = "UserName";
    private const string PASSWORD = "Password";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";

    /// <summary>
    /// nameof is evaluated at compile time and yields the text TalnoRel.
    /// </summary>
    public string Id => nameof(TalnoRel);
    public string DisplayName => "TalnoRel";
    public string Description => "Upload documents to TalnoRel Web API";

    /// <summary>
    /// Lookups have their own provider classes. Searches use the generic Search&lt;T&gt;, which the
    /// target-typed new builds from the registered type argument. Lookup and upload names are
    /// literals, while search names follow their definition class through nameof.
    /// </summary>
    public void RegisterActions(IContext context, IConnectorActions actions)
    {
        actions.RegisterType<ILookup, WorkOrderLookupProvider>(() => new WorkOrderLookupProvider(this), new ActionDescription("WorkorderLookup", "Lookup Work Orders", "Lookup Work Orders"));
        actions.RegisterType<ILookup, ContactLookupProvider>(() => new ContactLookupProvider(this), new ActionDescription("ContactLookup", "Lookup Contacts", "Lookup Contacts"));
        actions.RegisterType<ILookup, JobLookupProvider>(() => new JobLookupProvider(this), new ActionDescription("JobLookup", "Lookup Jobs", "Lookup Jobs"));
        actions.RegisterType<ISearch, Search<Job>>(() => new(this, new SearchJobs()), new ActionDescription(nameof(SearchJobs), "Search Jobs", "Search Jobs"));
        actions.RegisterType<ISearch, Search<Contact>>(() => new(this, new SearchContacts()), new ActionDescription(nameof(SearchContacts), "Search Contacts", "Search Contacts"));
        actions.RegisterType<ISearch, Search<WorkOrder>>(() => new(this, new SearchWorkOrders()), new ActionDescription(nameof(SearchWorkOrders), "Search Work Orders", "Search Work Orders"));
        actions.RegisterType<ISearch, Search<ArInvoice>>(() => new(this, new SearchArInvoices()), new ActionDescription(nameof(SearchArInvoices), "Search AR Invoices", "Search Accounts Receivable Invoices"));
        actions.RegisterType<IUpload, ApInvoiceUploadProvider>(() => new ApInvoiceUploadProvider(this), new ActionDescription("APUpload", "Upload AP Invoice", "Upload AP Invoice"));
        // The registered name is the literal "BuiltExpenseUpload", not the class name, so renaming
        // the class does not rename the action.
        actions.RegisterType<IUpload, BuiltinExpenseInvoiceUploadProvider>(() => new BuiltinExpenseInvoiceUploadProvider(this), new ActionDescription("BuiltExpenseUpload", "Builtin Upload Expense Invoice", "Builtin Upload Expense Invoice"));
    }

    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
    {
        // The fifth argument is only a default value; whatever is saved is still checked for being
        // an absolute URI in CreatePrimeClient.
        settingDefinitions.AddTextSetting(SERVER_URL, "Service URL", "The URL for the Prime API", TextBoxValidations.None, "https://www.primeeco.tech/api.prime/v2");
        settingDefinitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the client registered in the authorisation server");
        // The client secret and the user password are password settings with empty defaults,
        // unlike the client id and username.
        settingDefinitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the client registered in the authorisation server", "");
        settingDefinitions.AddTextSetting(USERNAME, "Username", "The username used to login to Prime");
        settingDefinitions.AddPasswordSetting(PASSWORD, PASSWORD, "Password used to login to Prime.", "");
        return true;
    }

    /// <summary>
    /// A new client from the current settings on each call (callers own it). A service URL that is not an absolute URI
    /// throws ArgumentException before any request.
    /// </summary>
    public PrimeClient CreatePrimeClient(IContext context, ISettings connectionSettings)
    {
        // The URL is checked before anything else, so a bad URL throws before any handler or
        // client is created.
        var url = connectionSettings[SERVER_URL].Value;
        if (!Uri.TryCreate(url, UriKind.Absolute, out var siteUrl))
        {
            throw new ArgumentException($"Service URL is not formatted correctly: Value={url}");
        }
        // Each setting is copied as read; no credential is checked here, and an empty one is
        // passed on as empty.
        var options = new ConnectionOptions
        {
            SiteUrl = siteUrl,
            ClientId = connectionSettings[CLIENT_ID].Value,
            ClientSecret = connectionSettings[CLIENT_SECRET].Value,
            Username = connectionSettings[USERNAME].Value,
            Password = connectionSettings[PASSWORD].Value,
        };
        // The web app's factory is resolved from the context and wrapped anew on every call, so
        // each client gets its own adapter.
        var handlers = new WebAppAuthenticationHandlerFactory(context.GetService<WebAuth.IOAuth2AuthenticationHandlerFactory>());
        // Create returns a new client that the caller must dispose; CheckUserAuthAsync does so
        // with using.
        return new PrimeClientFactory(context.Logger, handlers).Create(options);
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters)
    {
        // The connector signs in by itself from the stored client and user credentials.
        authorisationParameters.Type = InteractiveAuthorisationTypes.None;
        return true;
    }

    /// <summary>
    /// Every exception becomes Error with its message and is not logged. This includes the
    /// ArgumentException from a bad URL and a cancellation, so cancelling a check also reports
    /// Error rather than a distinct status.
    /// </summary>
    public async Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
    {
        try
        {
            using var client = CreatePrimeClient(context, connectionSettings);
            // Only the first attachment type is awaited, and its value is discarded. An empty
            // answer still counts as success, because only a thrown exception makes the check
            // fail.
            await client.GetAttachmentTypes(cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
            return new ActionResult(StatusCodes.Success);
        }
        catch (Exception exception)
        {
            return new ActionResult(StatusCodes.Error, exception.Message);
        }
    }

    /// <summary>
    /// Both always succeed: the connector holds nothing to check or release.
    /// </summary>
    public bool Heartbeat(IContext context) => true;

    public bool Unload(IContext context) => true;

    /// <summary>The web app's OAuth2 handlers (040) behind the handler interface the client takes (194).</summary>
    private sealed class WebAppAuthenticationHandlerFactory(WebAuth.IOAuth2AuthenticationHandlerFactory factory) : Auth.IOAuth2AuthenticationHandlerFactory
    {
        /// <summary>
        /// The enums are converted through int casts. Each member of the two GrantType and
        /// ClientAuthenticationMethod enums must keep the same numeric value on both sides;
        /// otherwise a grant type or client authentication method maps silently to the wrong
        /// member.
        /// </summary>
        public Auth.IOAuth2AuthenticationHandler Create(Auth.OAuth2AuthenticationOptions options) =>
            new Handler(factory.Create(new WebAuth.OAuth2AuthenticationOptions
            {
                GrantType = (WebAuth.OAuth2GrantTypes)(int)options.GrantType,
                TokenEndpointUri = options.TokenEndpointUri,
                ClientAuthenticationMethod = (WebAuth.ClientAuthenticationMethods)(int)options.ClientAuthenticationMethod,
                ClientId = options.ClientId,
                ClientSecret = options.ClientSecret,
                Username = options.Username,
                Password = options.Password,
            }));

        /// <summary>
        /// Forwards each call to the web app's handler and wraps every token it returns in Token.
        /// </summary>
        private sealed class Handler(WebAuth.IOAuth2AuthenticationHandler handler) : Auth.IOAuth2AuthenticationHandler
        {
            public async Task<Auth.IOAuth2Token> GetCurrentTokenAsync(CancellationToken cancellation_token) =>
                Token.Of(await handler.GetCurrentTokenAsync(cancellation_token).ConfigureAwait(false));

            public async Task<Auth.IOAuth2Token> GetOrRenewTokenAsync(CancellationToken cancellation_token) =>
                Token.Of(await handler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false));

            /// <summary>
            /// Invalidation returns no token, so the web handler's task is passed through without
            /// wrapping.
            /// </summary>
            public Task InvalidateTokenAsync(CancellationToken cancellation_token) => handler.InvalidateTokenAsync(cancellation_token);
        }

        /// <summary>
        /// Each property reads the wrapped token on every access instead of copying its values, so
        /// the wrapper always shows the web token's current state.
        /// </summary>
        private sealed class Token(WebAuth.IOAuth2Token token) : Auth.IOAuth2Token
        {
            /// <summary>
            /// A null web token gives null behind the null-forgiving operator, so callers can still
            /// receive null despite the non-nullable return type.
            /// </summary>
            public static Auth.IOAuth2Token Of(WebAuth.IOAuth2Token? token) => token is null ? null! : new Token(token);

            public string AccessToken => token.AccessToken;
            public System.Collections.Generic.IReadOnlyDictionary<string, object> AdditionalProperties => token.AdditionalProperties;
            /// <summary>
            /// The nullable web-token values are exposed through non-nullable properties with the
            /// null-forgiving operator, so a missing error, refresh token or scope still arrives as
            /// null.
            /// </summary>
            public string ErrorCode => token.ErrorCode!;
            public string ErrorDescription => token.ErrorDescription!;
            public string ErrorUri => token.ErrorUri!;
            public DateTimeOffset? ExpiresAt => token.ExpiresAt;
            public string RefreshToken => token.RefreshToken!;
            public string Scope => token.Scope!;
            public string TokenType => token.TokenType!;
        }
    }
}
