/*
 * Runs the started app's own API controllers and pages over HTTP, each test signing in a fresh
 * local user through RunUsers and checking status codes, bodies and the app state behind them.
 * ensureSettings adds a fixed set of pages and a scan profile to the shared settings once, and the
 * pages, scan-profile and home-page tests read that set. The OAuth and sign-in tests reach into
 * the container for the session service, the connector manager and the settings, then check what
 * the HTTP calls left in a session. SignInConnector is the connector plug-in that the sign-in test
 * loads from this assembly through a catalogue.
 */
using System.Net;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.ScanProfiles;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace WebApps.Web.Tests;

/// <summary>089's own API controllers (pages, scan profiles, capture-device authentication, the integrations' OAuth callback, log levels) and its pages
/// (the home page's menu, an app page behind its licence) on the started app, over HTTP.</summary>
[Collection("Web app")]
public class OwnApiTests(WebApp app)
{
    /// <summary>
    /// A fixed id lets the test that reads profiles find the profile that ensureSettings added, and
    /// build the settings URL for it.
    /// </summary>
    private static readonly Guid ScanProfileId = Guid.Parse("5d0c3f52-7a55-4c43-9a3e-0e9b1f0c2a11");

    /// <summary>Pages and a scan profile of the settings the tests read (added once to the shared app).</summary>
    private async Task ensureSettings()
    {
        // A lifetime scope of its own, disposed when the method ends, gives the SettingsManager
        // that the cached settings are edited through.
        await using var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
        var settings = scope.Resolve<SettingsManager>();
        // The check and the adds run under one lock on the manager, so tests sharing that manager
        // add the set once. The three pages and the profile are added together, so the presence of
        // "own-upload" stands for the whole set.
        lock (settings)
        {
            if (settings.Cached.AppPages.Any(p => p.Id == "own-upload"))
                return;
            // One page of each kind the tests look for: a listed upload page, a link page hidden
            // only from the menu, and a disabled link page that no list may show.
            settings.Cached.AppPages.Add(new FUAPage { Id = "own-upload", Name = "Own uploads", Description = "Send files" });
            settings.Cached.AppPages.Add(new QLAPage { Id = "own-hidden", Name = "Own hidden link", MenuItemHidden = true });
            settings.Cached.AppPages.Add(new QLAPage { Id = "own-disabled", Name = "Own disabled link", Enabled = false });
            settings.Cached.ScanProfiles.Add(new ScanProfile { Id = ScanProfileId, Name = "Greyscale duplex",
                ScanSettings = new ScanSettings { Colour = ScanSettings.ColourOptions.Greyscale, Dpi = 300, Duplex = ScanSettings.DuplexOptions.DoubleSided } });
        }
        // Save is awaited after the lock is released, because C# does not allow await inside a
        // lock body.
        await settings.Save();
    }

    [Fact]
    public async Task The_pages_API_lists_the_enabled_pages_by_type_and_an_unknown_page_is_refused()
    {
        await ensureSettings();
        // With no sign-in cookie, the pages API answers 401 and does not redirect.
        using (var anonymous = app.Client())
            Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("/api/pages")).StatusCode);

        var (client, _) = await RunUsers.SignedIn(app, "pages-user", "Pages-Pass-1");
        using (client)
        {
            var listed = await client.GetAsync("/api/pages");
            Assert.Equal(HttpStatusCode.OK, listed.StatusCode);
            var pages = JArray.Parse(await listed.Content.ReadAsStringAsync());
            // Assert.Single fails if no page has the id or if more than one does, so the added set
            // must not be duplicated.
            var upload = Assert.Single(pages, p => (string?)p["id"] == "own-upload");
            Assert.Equal(("FUA", "Own uploads"), ((string?)upload["type"], (string?)upload["name"]));
            // The hidden link page is still listed by the API; only the home page's menu leaves it
            // out, as the last test checks.
            Assert.Equal("QLA", (string?)Assert.Single(pages, p => (string?)p["id"] == "own-hidden")["type"]);
            // A disabled page is filtered out of the list altogether.
            Assert.DoesNotContain(pages, p => (string?)p["id"] == "own-disabled");

            // A page the user may not view (here: none of that id) is refused by the detail handler's check.
            var unknown = await client.GetAsync("/api/pages/no-such-page");
            // The refusal surfaces as a 500 whose body starts with the handler's message and a
            // request id, not as a 401 or 404.
            Assert.Equal(HttpStatusCode.InternalServerError, unknown.StatusCode);
            Assert.StartsWith("Unauthorized access | RequestId:", await unknown.Content.ReadAsStringAsync());
        }
    }

    [Fact]
    public async Task The_pages_API_answers_the_detail_of_a_page_the_caller_may_view()
    {
        await ensureSettings();
        var (client, _) = await RunUsers.SignedIn(app, "detail-user", "Detail-Pass-1");
        using (client)
        {
            // The detail route takes the page id as its last segment; "own-upload" is enabled and
            // viewable, so it answers 200.
            var detail = await client.GetAsync("/api/pages/own-upload");
            Assert.Equal(HttpStatusCode.OK, detail.StatusCode);
            var page = JObject.Parse(await detail.Content.ReadAsStringAsync());
            Assert.Equal(("own-upload", "FUA"), ((string?)page["id"], (string?)page["type"]));
        }
    }

    [Fact]
    public async Task The_scan_profiles_API_reads_the_settings_profiles_and_refuses_an_id_that_is_no_guid()
    {
        await ensureSettings();
        var (client, _) = await RunUsers.SignedIn(app, "scan-user", "Scan-Pass-1");
        using (client)
        {
            // The list holds every profile in the settings; Assert.Single picks out the added one
            // by its id in string form.
            var profiles = JArray.Parse(await client.GetStringAsync("/api/scanProfiles/profiles"));
            Assert.Equal("Greyscale duplex", (string?)Assert.Single(profiles, p => (string?)p["id"] == ScanProfileId.ToString())["name"]);

            // The profile's settings go out as the capture device's job request (RicohJsonFormatter).
            var job = JObject.Parse(await client.GetStringAsync($"/api/scanProfiles/profiles/{ScanProfileId}/settings"))["jobSetting"]!;
            // The JSON values come back as strings. Greyscale becomes "grayscale", a Dpi of 300
            // becomes "300", and DoubleSided becomes "top_to_bottom".
            Assert.Equal(("grayscale", "300", "top_to_bottom"), ((string?)job["scanColor"], (string?)job["scanResolution"], (string?)job["originalSide"]));

            // A well-formed id that matches no profile gives 404.
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"/api/scanProfiles/profiles/{Guid.NewGuid()}/settings")).StatusCode);
            // This route has no "/settings" suffix, and an id that does not parse as a Guid gives
            // 400 with the plain-text body "Invalid Id".
            var invalid = await client.GetAsync("/api/scanProfiles/profiles/not-a-guid");
            Assert.Equal(HttpStatusCode.BadRequest, invalid.StatusCode);
            Assert.Equal("Invalid Id", await invalid.Content.ReadAsStringAsync());
        }
    }

    [Fact]
    public async Task A_capture_device_keeps_its_token_and_an_anonymous_caller_gets_none()
    {
        // An anonymous caller gets 401 and no token.
        using (var anonymous = app.Client())
            Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("/api/authorization/capture?serial=SN-1")).StatusCode);

        var (client, _) = await RunUsers.SignedIn(app, "capture-user", "Capture-Pass-1");
        using (client)
        {
            var first = await client.GetAsync("/api/authorization/capture?serial=SN-1");
            Assert.Equal(HttpStatusCode.OK, first.StatusCode);
            // The token comes back as a JSON string, so its quotes are trimmed before Guid.Parse.
            var token = Guid.Parse((await first.Content.ReadAsStringAsync()).Trim('"'));
            // A second request for the same serial returns the same token. A different serial
            // (SN-2) gets a different one.
            Assert.Equal(token, Guid.Parse((await client.GetStringAsync("/api/authorization/capture?serial=SN-1")).Trim('"')));
            Assert.NotEqual(token, Guid.Parse((await client.GetStringAsync("/api/authorization/capture?serial=SN-2")).Trim('"')));
        }
    }

    [Fact]
    public async Task The_OAuth_callback_keeps_the_token_for_the_session_integration_of_its_state_and_refuses_a_missing_state()
    {
        var (client, _) = await RunUsers.SignedIn(app, "oauth-user", "OAuth-Pass-1");
        using (client)
        {
            // Resolved from the root container, so this session lives in the same service that the
            // HTTP callback consults.
            var sessions = app.Host.Services.GetRequiredService<ILifetimeScope>().Resolve<PriraTor.WebApps.Session.ISessionService>();
            // The session is started directly for a principal named "oauth-user"; it is not the
            // HTTP client's own session. The callback finds it only through the session id inside
            // the state.
            var session = sessions.Initiate(new System.Security.Claims.ClaimsPrincipal(new System.Security.Claims.ClaimsIdentity(
                new[] { new System.Security.Claims.Claim(System.Security.Claims.ClaimTypes.NameIdentifier, "oauth-user") }, "test")));
            var integrationId = Guid.NewGuid();
            // The integration must exist on the session before the callback, because the callback
            // stores the provider's token on it.
            session.GetOrCreateIntegration(integrationId);
            // The state is a JSON object holding SessionId and IntegrationId, encoded as UTF-8 and
            // then Base64. It is URL-escaped because Base64 can contain '+', '/' and '='.
            string state(string sessionId) => Uri.EscapeDataString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(
                new JObject { ["SessionId"] = sessionId, ["IntegrationId"] = integrationId }.ToString())));

            // The callback reads the session id from the state and stores access_token and
            // expires_in as the integration's client authorisation.
            var kept = await client.GetAsync($"/api/integrations/oAuthCallback?state={state(session.Token)}&access_token=provider-token&expires_in=3600");
            Assert.Equal(HttpStatusCode.OK, kept.StatusCode);
            Assert.True(session.TryGetIntegration(integrationId, out var integration));
            var authorisation = Assert.IsType<PriraTor.WebApps.Integrations.Authentication.ClientAuthorisation>(integration.ClientAuthorisation);
            Assert.Equal("provider-token", authorisation.OAuth.AccessToken);

            // A state that decodes well but names no session gives 400, and the message includes
            // the session id.
            var unknown = await client.GetAsync($"/api/integrations/oAuthCallback?state={state("no-such-session")}&access_token=t&expires_in=60");
            Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
            Assert.Contains("Session id does not exist: no-such-session", await unknown.Content.ReadAsStringAsync());
            // With no state parameter at all, the callback refuses with 400 before it reads
            // anything else.
            var missing = await client.GetAsync("/api/integrations/oAuthCallback?code=abc");
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            Assert.Contains("OAuth callback 'state' parameter is missing", await missing.Content.ReadAsStringAsync());
        }
    }

    [Fact]
    public async Task The_sign_in_parameters_of_an_integration_fill_its_settings_from_the_global_placeholders()
    {
        // The connector plug-in: this test assembly, found through a folder named as it, as the app's catalogue lists it.
        var folder = Directory.CreateTempSubdirectory("own-sign-in-").FullName;
        // The connectors folder is the one the catalogue scans for plug-ins.
        var plugins = Directory.CreateDirectory(Path.Combine(folder, "connectors")).FullName;
        var testAssembly = typeof(SignInConnector).Assembly.Location;
        // A symbolic link named after the assembly file, without its extension, points to the
        // folder holding the test assembly. This is the layout the catalogue reads as one plug-in.
        Directory.CreateSymbolicLink(Path.Combine(plugins, Path.GetFileNameWithoutExtension(testAssembly)), Path.GetDirectoryName(testAssembly)!);
        // The catalogue file sits in the temp folder, and NullLogger discards its log output.
        var catalogue = new CatalogueFile(Path.Combine(folder, "catalogue.json"), NullLogger.Instance);
        // Refresh scans the plug-in folder and fills catalogue.Assemblies, which the manager then
        // loads, bringing SignInConnector in.
        catalogue.Refresh(plugins);
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        ((ConnectorsManager)root.Resolve<IConnectorsManager>()).LoadFromCatalogue(catalogue.Assemblies);
        var settings = root.Resolve<SettingsManager>();
        // The global placeholder with key "signInClient" holds "client-7". The instance's setting
        // "{{ global.signInClient }}" names this key.
        settings.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders.Add(new() { Id = Guid.NewGuid(), Name = "Sign-in client", Key = "signInClient", Value = "client-7" });
        await settings.Save();
        Guid instanceId;
        // Guid.Empty is passed as the instance id, and the repository's Add returns the id that
        // the later URL and session lookup use.
        await using (var scope = root.BeginLifetimeScope())
            instanceId = scope.Resolve<ConnectorInstancesRepository>().Add(new ConnectorInstance
            {
                Id = Guid.Empty, ConnectorId = SignInConnector.ID, Name = "Sign-in", Description = "",
                ConnectionSettings = [new ConnectorInstanceSetting { Id = "ClientId", Value = "{{ global.signInClient }}" }]
            });

        var (client, cookies) = await RunUsers.SignedIn(app, "sign-in-user", "Sign-In-Pass-1");
        using (client)
        {
            // Asking for the auth parameters fills the session's integration with the connector's
            // options, after the placeholder in ClientId has been replaced.
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/api/integrations/{instanceId}/authParameters")).StatusCode);
            // The session token is read from the sign-in cookie named Session.SessionKey, which
            // RunUsers' cookie container keeps.
            var token = cookies.GetCookies(app.Address)[PriraTor.WebApps.Session.Session.SessionKey]!.Value;
            Assert.True(root.Resolve<PriraTor.WebApps.Session.ISessionService>().TryGet(token, out var session, false));
            Assert.True(session.TryGetIntegration(instanceId, out var integration));
            // "client-7" shows the chain working: the placeholder was filled, and SignInConnector
            // copied the ClientId setting into OAuth.ClientId.
            Assert.Equal("client-7", Assert.IsType<PriraTor.WebApps.Integrations.Authentication.InteractiveAuthenticationOptions>(integration.AuthenticationOptions).OAuth.ClientId);
        }
        // If the temp folder cannot be removed, the IOException is ignored so that cleanup never
        // fails the test.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public async Task An_administrator_sets_and_resets_the_log_level_and_a_user_is_refused()
    {
        var (user, _) = await RunUsers.SignedIn(app, "log-user", "Log-Pass-1");
        using (user)
        {
            // RunUsers' client does not follow redirects, so a non-administrator's PUT shows up as
            // a 302 to the access-denied page.
            var refused = await user.PutAsync("/api/administration/logs/local/verbosity?level=Debug", null);
            Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
            Assert.StartsWith("/Account/AccessDenied", refused.Headers.Location!.AbsolutePath);
        }

        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            Assert.Equal(HttpStatusCode.OK, (await admin.PutAsync("/api/administration/logs/local/verbosity?level=Warning", null)).StatusCode);
            // LevelSwitch is a static switch, so the level set over HTTP is read directly from the
            // running logger.
            Assert.Equal(Serilog.Events.LogEventLevel.Warning, PriraTor.WebApps.Web.LoggerConfiguration.LevelSwitch.MinimumLevel);
            // The GET returns the level as a lower-case JSON string, quotes included.
            Assert.Equal("\"warning\"", await admin.GetStringAsync("/api/administration/logs/local/verbosity"));

            // DELETE resets the level, which then reads back as Information.
            Assert.Equal(HttpStatusCode.OK, (await admin.DeleteAsync("/api/administration/logs/local/verbosity")).StatusCode);
            Assert.Equal(Serilog.Events.LogEventLevel.Information, PriraTor.WebApps.Web.LoggerConfiguration.LevelSwitch.MinimumLevel);
        }
    }

    [Fact]
    public async Task A_page_under_the_NorvetraAuthorize_policy_answers_a_signed_in_user_and_an_authorized_page_sends_an_anonymous_one_to_sign_in()
    {
        var settings = app.Host.Services.GetRequiredService<ILifetimeScope>().Resolve<SettingsManager>();
        // The flag is set and saved before the request, because showEditField answers with this
        // setting as the body "true" or "false".
        settings.Cached.GeneralSettings.EnableFrontEndFieldEditing = true;
        await settings.Save();
        var (client, _) = await RunUsers.SignedIn(app, "config-user", "Config-Pass-1");
        using (client)
        {
            var shown = await client.GetAsync("/api/configuration/showEditField");
            Assert.Equal(HttpStatusCode.OK, shown.StatusCode);
            Assert.Equal("true", await shown.Content.ReadAsStringAsync());
        }

        using var anonymous = app.Client();
        // "/intray" needs a signed-in user, so an anonymous request is redirected to the sign-in
        // form instead of getting a 401.
        var intray = await anonymous.GetAsync("/intray");
        Assert.Equal(HttpStatusCode.Redirect, intray.StatusCode);
        Assert.Equal("/Account/LoginForms", intray.Headers.Location!.AbsolutePath);
    }

    [Fact]
    public async Task The_home_page_shows_the_menu_of_viewable_pages_and_an_app_page_stays_behind_its_licence()
    {
        await ensureSettings();
        using (var anonymous = app.Client())
        {
            var page = await anonymous.GetAsync("/");
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            // Without a sign-in the home page lists no pages and shows its empty-menu text.
            Assert.Contains("No app pages are available.", await page.Content.ReadAsStringAsync());
        }

        var (client, _) = await RunUsers.SignedIn(app, "home-user", "Home-Pass-1");
        using (client)
        {
            var home = await client.GetAsync("/");
            Assert.Equal(HttpStatusCode.OK, home.StatusCode);
            var html = await home.Content.ReadAsStringAsync();
            // The exact markup: the list item's id is "page-" plus the page id, and the
            // description appears in a small element after the name.
            Assert.Contains("<li class=\"app-page\" id=\"page-own-upload\">Own uploads <small>Send files</small></li>", html);
            // MenuItemHidden keeps a page out of the menu, although the pages API still lists it.
            Assert.DoesNotContain("own-hidden", html);
            Assert.DoesNotContain("own-disabled", html);

            // The upload app is licensed (module FUA); the app runs unlicensed, so its page sends the user to the licence status.
            var upload = await client.GetAsync("/app/upload/page/own-upload");
            Assert.Equal(HttpStatusCode.Redirect, upload.StatusCode);
            // Only the path before the query is compared; the query carries the licence message.
            Assert.Equal("/License/Status", upload.Headers.Location!.OriginalString.Split('?')[0]);
            // The message reaches the query URL-encoded, with spaces as %20 and quotes as %22.
            Assert.Contains("not%20licensed%20for%20module%20%22FUA%22", upload.Headers.Location.OriginalString);
        }
    }
}

/// <summary>
/// The connector plug-in OwnApiTests loads: its OAuth2 sign-in takes the client id from its connection setting.
/// </summary>
public class SignInConnector : IConnector
{
    /// <summary>
    /// The instance the sign-in test adds names this id as its ConnectorId, which is how the
    /// manager matches the instance to this connector.
    /// </summary>
    public const string ID = "test-own-sign-in";

    public string Id => ID;
    public string DisplayName => "Sign-in";
    public string Description => "Signs in through OAuth2";

    /// <summary>
    /// This connector registers no actions; the tests use only its sign-in.
    /// </summary>
    public void RegisterActions(IContext context, IConnectorActions actions) { }

    public bool Load(IContext context, IServiceCollection services) => true;

    /// <summary>
    /// Declares the "ClientId" text setting, with no validation and an empty default. The
    /// instance's ConnectionSettings fill it by that id.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        => settingDefinitions.AddTextSetting("ClientId", "Client id", "The OAuth2 client", TextBoxValidations.None, "");

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings,
        InteractiveAuthorisationParameters authorisationParameters)
    {
        // Copies the already-resolved connection setting into the OAuth2 parameters, so whatever
        // the placeholder became ends up as the client id.
        authorisationParameters.OAuth2.ClientId = connectionSettings["ClientId"].Value;
        // The tests only request the parameters and never follow this endpoint.
        authorisationParameters.OAuth2.AuthorizationEndpointUri = new Uri("http://127.0.0.1:9/authorize");
        return true;
    }

    /// <summary>
    /// Every user check succeeds, with status Ok.
    /// </summary>
    public Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        => Task.FromResult(new ActionResult(StatusCodes.Ok));

    public bool Heartbeat(IContext context) => true;

    public bool Unload(IContext context) => true;
}
