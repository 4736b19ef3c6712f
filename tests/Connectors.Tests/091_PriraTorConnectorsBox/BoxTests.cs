using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.OAuth2;
using Stubs.BoxService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Tests.Box;

/// <summary>
/// The Box connector, loaded through its manifest, against the Box stand-in (stubs/BoxService) on 127.0.0.1: the
/// stubbed Box SDK (stubs/Box.V2) takes the stand-in's address from BOX_API_BASE_ADDRESS.
/// </summary>
[Collection(nameof(BoxTests))]
public sealed class BoxTests : IAsyncLifetime, IDisposable
{
    private const string TOKEN = "box-test-token";
    private static readonly Type ClientConnectorType =
        Type.GetType("PriraTor.Connectors.Box.Client.Connector, PriraTor.Connectors.Box", true)!;
    private readonly string _folder = Directory.CreateTempSubdirectory("box").FullName;
    private BoxServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await BoxServer.StartAsync(TOKEN);
        Environment.SetEnvironmentVariable("BOX_API_BASE_ADDRESS", _server.BaseUrl);
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("BOX_API_BASE_ADDRESS", null);
        await _server.DisposeAsync();
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void Output_uploads_the_document_into_the_chosen_folder()
    {
        var invoices = _server.AddFolder("Invoices");
        var document = Path.Combine(_folder, "invoice-42.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");

        using var connector = new ManifestConnector(ClientConnectorType, "Box",
            services => services.AddSingleton<IOAuth2AuthenticationHandlerFactory>(new TokenHandlerFactory(TOKEN)));
        var context = new ApplicationContext(connector.Services);
        var output = connector.Action<IJobOutputDocument>("OutputDocument");
        var result = output.OutputDocument(context, Settings.Of(connector.Instance.SettingDefinitions, context, ("OAuthRegistration", "Inbuilt")),
            Settings.Of(output.SettingDefinitions, context, ("OutputFolder", $"Invoices || {invoices.Id}")), document, new DocumentReferences(), NullDocumentInfo.Instance);

        Assert.True(result == ActionResult.Success, string.Join(';', context.UserErrors));
        var stored = Assert.Single(_server.Items, item => item.Type == "file");
        Assert.Equal(("invoice-42.pdf", invoices.Id), (stored.Name, stored.ParentId));
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(stored.Content));
    }

    [Fact]
    public async Task Service_browse_lists_a_folder_and_asks_for_sign_in_without_a_token()
    {
        var invoices = _server.AddFolder("Invoices");
        _server.AddFile("invoice-7.pdf", [1, 2, 3], invoices.Id);

        using var connector = new ServiceConnector(ClientConnectorType, "Box");
        var browse = connector.Action<IBrowse>("DocumentAndFolder");
        var connection = connector.ConnectionSettings();
        var settings = connector.ActionSettings(browse);
        var signed_in = new ClientAuthorisation { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = TOKEN } };

        var children = await browse.GetChildrenAsync(connector.Context, connection, signed_in, settings, invoices.Id, CancellationToken.None);

        Assert.Equal(StatusCodes.Success, children.Status);
        Assert.Equal("invoice-7.pdf", Assert.Single(children.Children!).Name);

        var anonymous = await browse.GetChildrenAsync(connector.Context, connection, new ClientAuthorisation(), settings, invoices.Id, CancellationToken.None);
        Assert.Equal(StatusCodes.Unauthorised, anonymous.Status);
    }

    /// <summary>The application's OAuth2 handler, as signed in: it hands out the token the stand-in accepts.</summary>
    private sealed class TokenHandlerFactory(string token) : IOAuth2AuthenticationHandlerFactory
    {
        public IOAuth2AuthenticationHandler Create(OAuth2AuthenticationOptions options) => new Handler(token);

        private sealed class Handler(string token) : IOAuth2AuthenticationHandler
        {
            public Task<IOAuth2Token> GetCurrentTokenAsync(CancellationToken cancellation_token) => Task.FromResult<IOAuth2Token>(new Token(token));
            public Task<IOAuth2Token> GetOrRenewTokenAsync(CancellationToken cancellation_token) => GetCurrentTokenAsync(cancellation_token);
            public Task InvalidateTokenAsync(CancellationToken cancellation_token) => Task.CompletedTask;
        }

        private sealed record Token(string AccessToken) : IOAuth2Token
        {
            public IReadOnlyDictionary<string, object> AdditionalProperties { get; } = new Dictionary<string, object>();
            public string ErrorCode => string.Empty;
            public string ErrorDescription => string.Empty;
            public string ErrorUri => string.Empty;
            public DateTimeOffset? ExpiresAt => DateTimeOffset.UtcNow.AddHours(1);
            public string RefreshToken => string.Empty;
            public string Scope => string.Empty;
            public string TokenType => "bearer";
        }
    }
}
