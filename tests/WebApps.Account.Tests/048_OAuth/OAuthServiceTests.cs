/*
 * Runs OAuthService over the provider modules registered from the assembly of IOAuthModule, plus a
 * RecordingModule of kind "test". The settings, encryption key and backups live in a temporary
 * folder removed on Dispose. CreateProvider passes the code to the module matching the kind and
 * saves the provider into settings. QueryProvider finds it, asks its module for a token or a
 * refresh as needed, and saves the result. Tests read the saved providers through a fresh
 * SettingsManager, and a local token endpoint checks what the eim provider sends.
 */
using System.IO.Abstractions;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Feature.OAuth;

namespace WebApps.Account.Tests.OAuth;

/// <summary>
/// OAuthService with the provider modules of 048, registered as 089's OAuthModule registers them, over a settings
/// file in a temporary folder. The real modules' token calls go to outside sign-in services, so the token-refresh
/// rules run through one extra module of kind "test" that records what OAuthService asks of it.
/// </summary>
public class OAuthServiceTests : IDisposable
{
    /// <summary>
    /// A unique folder per test instance, so settings files of concurrent tests never mix.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"oauth-{Guid.NewGuid():N}");
    private readonly RecordingModule _testModule = new();
    private readonly IContainer _container;

    public OAuthServiceTests()
    {
        Directory.CreateDirectory(_root);
        var builder = new ContainerBuilder();
        // Populate copies the logging services from Microsoft's service collection into the
        // Autofac container.
        builder.Populate(new ServiceCollection().AddLogging());
        builder.RegisterInstance(new FileSystem()).As<IFileSystem>();
        // The one SettingsManager the container hands out, writing settings.xml and its backups
        // under the test folder.
        builder.Register(c => new SettingsManager(settingsPath, Path.Combine(_root, "backups"), c.Resolve<IFileSystem>(), null))
            .SingleInstance();
        // Key file kept in the test folder, so values encrypted by the test and decrypted by the
        // service use the same key.
        builder.Register(c => new LegacyEncryptionHelper(c.Resolve<IFileSystem>(), Path.Combine(_root, "encryption.key")))
            .As<IEncryptionHelper>().SingleInstance();

        // OAuthModule
        builder.RegisterAssemblyTypes(typeof(IOAuthModule).Assembly)
            .Where(type => type.IsAssignableTo<IOAuthModule>())
            .AsImplementedInterfaces()
            .SingleInstance();
        builder.RegisterType<OAuthService>().SingleInstance().As<IOAuthService>();

        // Registered after the assembly scan, so IOAuthModule resolves to every scanned module
        // plus this one, which answers for kind "test".
        builder.RegisterInstance(_testModule).As<IOAuthModule>();
        _container = builder.Build();
    }

    private string settingsPath => Path.Combine(_root, "settings.xml");

    private IOAuthService service => _container.Resolve<IOAuthService>();

    /// <summary>
    /// Reads the file afresh rather than the container's cached copy, so assertions see only what
    /// was actually saved.
    /// </summary>
    private List<OAuthProvider> storedProviders() =>
        new SettingsManager(settingsPath, Path.Combine(_root, "backups"), new FileSystem(), null).Cached.OAuthProviders.Providers;

    public void Dispose()
    {
        _container.Dispose();
        // Runs after the container is disposed; deletes the folder and everything written in it.
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task A_provider_is_created_by_the_module_of_its_kind_saved_and_updated_in_place()
    {
        var id = Guid.NewGuid();

        // A second create with the same id updates the saved provider in place: one entry remains,
        // holding "code-2" as its refresh token and the status "Pending Authentication".
        await service.CreateProvider("blackbaud", "code-1", id, "https://site.test/callback");
        await service.CreateProvider("blackbaud", "code-2", id, "https://site.test/callback");

        var stored = Assert.Single(storedProviders());
        Assert.IsType<BlackbaudProvider>(stored);
        Assert.Equal(id, stored.Id);
        Assert.Equal("code-2", stored.RefreshToken);
        Assert.Equal("Pending Authentication", stored.Status);
    }

    [Fact]
    public async Task A_provider_kind_that_cannot_be_updated_or_is_unknown_fails_and_nothing_is_saved()
    {
        var id = Guid.NewGuid();
        // The "microsoft" kind accepts a null code and callback on creation.
        await service.CreateProvider("microsoft", null, id, null);

        // Updating that kind throws NotSupportedException, and an unknown kind throws
        // InvalidOperationException; the file still holds only the first provider, with no refresh
        // token.
        await Assert.ThrowsAsync<NotSupportedException>(() => service.CreateProvider("microsoft", "again", id, null));
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.CreateProvider("nosuchkind", "c", Guid.NewGuid(), null));

        var stored = Assert.Single(storedProviders());
        Assert.IsType<MicrosoftProvider>(stored);
        Assert.Null(stored.RefreshToken);
    }

    [Fact]
    public async Task Querying_exchanges_a_new_code_refreshes_an_expired_token_and_leaves_a_fresh_one()
    {
        // An unknown id gives null rather than throwing.
        Assert.Null(await service.QueryProvider(Guid.NewGuid()));

        var id = Guid.NewGuid();
        await service.CreateProvider("test", "code", id, null);

        // The new provider holds a code as its refresh token, so the first query calls GetToken
        // once and saves token-1.
        var provider = await service.QueryProvider(id);
        Assert.Equal(new[] { "GetToken" }, _testModule.Calls);
        Assert.Equal("token-1", provider.AccessToken);
        Assert.Equal("token-1", storedProviders().Single().AccessToken);

        // The token is still fresh, so no further module call is made.
        await service.QueryProvider(id);
        Assert.Equal(new[] { "GetToken" }, _testModule.Calls);

        // The returned provider is the object the service keeps, so backdating it changes what the
        // next query sees. With TokenDuration 600 it is set 601 seconds back, past expiry.
        // RefreshToken is then called as the second call, giving token-2.
        provider.LastUpdated = DateTimeOffset.Now.AddSeconds(-provider.TokenDuration - 1);
        await service.QueryProvider(id);
        Assert.Equal(new[] { "GetToken", "RefreshToken" }, _testModule.Calls);
        Assert.Equal("token-2", storedProviders().Single().AccessToken);
    }

    [Fact]
    public async Task The_identity_server_provider_asks_for_its_token_with_the_secret_as_stored()
    {
        // The site's identity server: a token endpoint on 127.0.0.1 that knows one client and its secret.
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the system pick a free port; Urls then reports the real address used below.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        await using var identityServer = builder.Build();
        identityServer.MapPost("/connect/token", async (HttpContext c) =>
        {
            var form = await c.Request.ReadFormAsync();
            // The secret contains +, & and =, which would split or alter the form field unless
            // encoded, so a match shows it arrives decrypted and intact.
            return form["client_id"] == "webapps" && form["client_secret"] == "p+q&r=s/t"
                ? Results.Json(new { access_token = "eim-token", expires_in = 3600 })
                : Results.Json(new { error = "invalid_client" }, statusCode: 400);
        });
        await identityServer.StartAsync();

        // Edits the container's cached settings, which the service reads when it asks for the
        // token.
        var authentication = _container.Resolve<SettingsManager>().Cached.AuthenticationSettings;
        authentication.ServerAddress = identityServer.Urls.First() + "/";
        authentication.OpenIdClient = "webapps";
        // Stored encrypted, as settings keep it, so the provider must decrypt it before sending.
        authentication.OpenIdSecret = _container.Resolve<IEncryptionHelper>().Encrypt("p+q&r=s/t");
        var id = Guid.NewGuid();
        await service.CreateProvider("eim", "start", id, null);

        var provider = await service.QueryProvider(id);

        // A successful exchange marks the provider Authenticated and stores the endpoint's token.
        Assert.Equal(("Authenticated", "eim-token"), (provider.Status, provider.AccessToken));
    }

    /// <summary>
    /// A provider kind whose token service answers at once with numbered tokens.
    /// </summary>
    private sealed class RecordingModule : IOAuthModule
    {
        /// <summary>
        /// Calls in the order made; its count numbers the issued tokens.
        /// </summary>
        public List<string> Calls { get; } = new();

        public string type => "test";

        /// <summary>
        /// Returns a new EimProvider with the code as its refresh token and a 600-second
        /// TokenDuration, which the expiry test counts against.
        /// </summary>
        public Task<OAuthProvider> CreateProvider(Guid id, string code, string callbackUrl, IDictionary<string, string> additionalValues = null) =>
            Task.FromResult<OAuthProvider>(new EimProvider { Id = id, ProviderType = type, RefreshToken = code, TokenDuration = 600 });

        public Task UpdateProvider(OAuthProvider provider, string code, IDictionary<string, string> additionalValues = null) => Task.CompletedTask;

        public Task GetToken(OAuthProvider provider) => issue(provider, nameof(GetToken));

        public Task RefreshToken(OAuthProvider provider) => issue(provider, nameof(RefreshToken));

        /// <summary>
        /// Records the call, names the token after the number of calls so far, and stamps
        /// LastUpdated with now, so the token counts as fresh on the next query.
        /// </summary>
        private Task issue(OAuthProvider provider, string call)
        {
            Calls.Add(call);
            provider.AccessToken = $"token-{Calls.Count}";
            provider.LastUpdated = DateTimeOffset.Now;
            return Task.CompletedTask;
        }
    }
}
