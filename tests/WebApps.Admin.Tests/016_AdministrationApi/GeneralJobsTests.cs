/*
 * Runs the administration controllers for recycling settings, shared resources, profile managers,
 * the notification test mail, OAuth provider state and settings-file import against real services.
 * Those services work over an in-memory SQLite store, a settings file and folders under a fresh
 * temporary directory, and an SMTP listener on the local machine. InitializeAsync builds one
 * service provider, and the controllers reach its MediatR handlers through the mediator property.
 * Every test shares that provider and the single SettingsManager instance, so a change a test
 * makes to the cached settings is what the handlers see. DisposeAsync tears the pieces down in
 * dependency order and removes the directory.
 */
using System.IO.Abstractions;
using System.Security.Principal;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Controllers;
using PriraTor.WebApps.Administration.API.Controllers.Features;
using PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;
using PriraTor.WebApps.Administration.API.Controllers.Users;
using PriraTor.WebApps.Administration.API.Models.Features.OAuth;
using PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using PriraTor.WebApps.Administration.API.Models.Notifications;
using PriraTor.WebApps.Administration.API.Models.Resources;
using PriraTor.WebApps.Administration.API.Requests.Notifications;
using PriraTor.WebApps.Administration.API.Requests.Profiles;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Feature.OAuth;
using PriraTor.WebApps.Feature.OAuth.Modules;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Smtp.Logging;
using WebApps.Admin.Tests.Shared;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// Administration API jobs over the site's settings, its store and folders, through their controllers as the web
/// app joins them: the recycling settings, the shared resource files, the managers a profile can be given, the
/// notification settings' test mail (to a local SMTP listener) and an OAuth provider's sign-in state.
/// </summary>
public sealed class GeneralJobsTests : IAsyncLifetime
{
    /// <summary>
    /// Each test class instance gets its own temporary directory, so settings, backups, the key
    /// file and uploaded resources never carry over between tests; xUnit builds a new instance for
    /// each test.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-general-").FullName;
    /// <summary>
    /// An in-memory SQLite database lives only while this connection is open, so the same open
    /// connection is kept for the whole test and handed to the context instead of a connection
    /// string.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private SmtpCapture _smtp;
    private SettingsManager _settings;
    private StorageContext _storage;
    private ServiceProvider _services;

    public async Task InitializeAsync()
    {
        _smtp = await SmtpCapture.Start();
        await _connection.OpenAsync();
        // The context is built on the connection that is already open, and EnsureCreatedAsync then
        // creates the schema inside that in-memory database.
        _storage = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        await _storage.Database.EnsureCreatedAsync();
        var fileSystem = new FileSystem();
        // No file exists at this path when the test starts, and backups go to a sibling folder in
        // the same temporary directory.
        _settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null);
        var encryption = new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key.bin"));
        // Only the services the tested handlers resolve are registered. The profile service and
        // the SMTP service share the same store and settings instance, so what a test creates or
        // checks is what the handlers used.
        _services = new ServiceCollection()
            .AddSingleton(_settings)
            .AddSingleton<IFileSystem>(fileSystem)
            .AddSingleton<IPathResolverHelper>(new SiteFolder(_root))
            .AddSingleton<IEncryptionHelper>(encryption)
            .AddSingleton<IProfileService>(new ProfileService(_storage, new NoPermissionCache(), _settings.Cached,
                new ProfileUserDefinedService(_storage, _settings.Cached)))
            .AddSingleton<ISmtpService>(new SmtpService(_settings, encryption, new SmtpLoggingService(_storage)))
            .AddSingleton(typeof(ILogger<>), typeof(NullLogger<>))
            .AddSingleton<IOAuthModule, Blackbaud>()
            .AddSingleton<IOAuthService>(sp => new OAuthService(_settings, sp.GetServices<IOAuthModule>()))
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationGeneralController).Assembly))
            .BuildServiceProvider();
    }

    public async Task DisposeAsync()
    {
        // The provider goes first because its singletons use the settings, store and SMTP objects.
        // The context is disposed before the connection that carries its in-memory database, and
        // the directory is removed last, recursively.
        await _services.DisposeAsync();
        await _smtp.DisposeAsync();
        await _storage.DisposeAsync();
        await _connection.DisposeAsync();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Resolved from the provider on every access, so it can only be used after InitializeAsync has
    /// run.
    /// </summary>
    private IMediator mediator => _services.GetRequiredService<IMediator>();

    /// <summary>
    /// Asserts that the action answered with an OkObjectResult whose value is exactly of type T
    /// (not a subtype) and returns that value; any other result fails the test.
    /// </summary>
    private static T ok<T>(IActionResult result) => Assert.IsType<T>(Assert.IsType<OkObjectResult>(result).Value);

    [Fact]
    public async Task The_recycling_settings_are_read_with_their_defaults_and_answered_as_saved()
    {
        var recycling = new AdministrationIndexingRecyclingController(mediator);

        // Reading before any save gives the built-in defaults, checked below as enabled with 30
        // days; the set call answers with the values it saved, false and 7.
        var defaults = ok<RecyclingConfigModel>(await recycling.GetRecyclingConfig(default));
        var saved = ok<RecyclingConfigModel>(await recycling.SetRecyclingConfig(new RecyclingConfigModel { Enabled = false, DaysToKeep = 7 }, default));

        Assert.Equal((true, 30), (defaults.Enabled, defaults.DaysToKeep));
        Assert.Equal((false, 7), (saved.Enabled, saved.DaysToKeep));
    }

    [Fact]
    public async Task Uploaded_resource_files_are_kept_under_their_own_names_and_listed()
    {
        var general = new AdministrationGeneralController(mediator);
        // The second name carries parent-directory steps. Only its file name is kept, so it is
        // written to App_Data/Resources as terms.pdf, which the last assertion reads back.
        var files = new FormFileCollection { file("logo.png", "png"), file("../../outside/terms.pdf", "pdf") };

        Assert.True(ok<bool>(await general.UploadGlobalResource(new FormCollection(new Dictionary<string, StringValues>(), files), default)));
        // A form with no files answers false instead of failing.
        Assert.False(ok<bool>(await general.UploadGlobalResource(new FormCollection(new Dictionary<string, StringValues>()), default)));

        var listed = ok<ResourceModel[]>(await general.GetGlobalResources(default));
        // Sorting the names makes the check independent of the order in which the folder is
        // listed.
        Assert.Equal(["logo.png", "terms.pdf"], listed.Select(r => r.FileName).Order());
        // The content written by the file helper, the text pdf, proves the upload landed in the
        // resource folder that the site path resolves to.
        Assert.Equal("pdf", File.ReadAllText(Path.Combine(_root, "App_Data", "Resources", "terms.pdf")));
    }

    [Fact]
    public async Task Every_profile_is_offered_as_a_manager_by_name()
    {
        var profiles = _services.GetRequiredService<IProfileService>();
        // Profiles are created through the service so that they land in the shared in-memory store
        // the manager handler reads.
        await profiles.CreateLocalUserProfile("sam", "sam@example.test", "Sam Lee");
        await profiles.CreateLocalUserProfile("al", "al@example.test", "Al Moore");

        var managers = ok<ManagerModel[]>(await new AdministrationProfilesController(mediator).GetAllManagers());

        // The expected order puts al before sam, the reverse of the order in which they were
        // created, so the answer is sorted and not in insertion order.
        Assert.Equal([("al", "Al Moore"), ("sam", "Sam Lee")], managers.Select(m => (m.IdentityId, m.Name)));
    }

    [Fact]
    public async Task A_test_mail_goes_out_over_unsaved_settings_and_a_server_that_is_not_there_is_answered_as_failed()
    {
        var notifications = new AdministrationNotificationsController(mediator, NullLogger<AdministrationNotificationsController>.Instance);
        // Builds notification settings for a given port with no transport security. Only the port
        // differs between the two calls below, so the second outcome depends only on whether
        // anything listens there.
        AdminNotificationsSettings settings(int port) => new()
        {
            SmtpHostName = "127.0.0.1", SmtpPort = port, SmtpSecurity = SmtpSecurity.None, SmtpFromAdddress = "webapps@example.test",
            TestEmailAddress = "admin@example.test"
        };

        var sent = ok<SendTestNotificationResponse>(await notifications.TestNotifications(settings(_smtp.Port), default));
        // FreePort gives a port on which the test expects no SMTP listener. The send fails, yet
        // the controller still answers 200, with Success false and a message.
        var refused = ok<SendTestNotificationResponse>(await notifications.TestNotifications(settings(SmtpCapture.FreePort()), default));

        Assert.True(sent.Success);
        // Exactly one mail reached the listener, and it had exactly one recipient: the test
        // address from the posted settings.
        Assert.Equal("admin@example.test", Assert.Single(Assert.Single(_smtp.Received).To.Mailboxes).Address);
        // The posted settings were used only for the send; the cached notification settings still
        // have no host name, so nothing was saved.
        Assert.Null(_settings.Cached.NotificationSettings.SmtpHostName);
        Assert.False(refused.Success);
        Assert.False(string.IsNullOrEmpty(refused.Message));
    }

    [Fact]
    public async Task A_signed_in_oauth_provider_is_answered_and_one_of_another_type_is_not_found()
    {
        var id = Guid.NewGuid();
        // The provider is added straight to the cached settings without saving. That is enough
        // because the OAuth service holds the same SettingsManager instance.
        _settings.Cached.OAuthProviders.Providers.Add(new BlackbaudProvider
        {
            Id = id, ProviderType = "blackbaud", AccessToken = "token", TokenDuration = 3600, LastUpdated = DateTimeOffset.Now, Status = "Authorised"
        });
        var oauth = new AdministrationOAuthController(mediator);

        // The id and the provider type must both match for the provider to be found.
        var provider = ok<OAuthProviderModel>(await oauth.Query(id, "blackbaud"));

        Assert.Equal((id, "blackbaud", "Authorised"), (provider.Id, provider.ProviderType, provider.Status));
        // The expiry is the last update plus the token duration in seconds, so 3600 seconds adds
        // exactly one hour.
        Assert.Equal(provider.LastUpdated!.Value.AddHours(1), provider.TokenExpiresAt);
        // The same id asked for under another type is answered as not found, thrown as an
        // HttpResponseException carrying 404.
        var other = await Assert.ThrowsAsync<HttpResponseException>(() => oauth.Query(id, "microsoft"));
        Assert.Equal(404, other.Status);
    }

    [Fact]
    public async Task A_settings_files_pages_are_listed_and_the_chosen_new_one_is_imported_and_another_file_is_refused()
    {
        // This page exists only in the cached settings. It reaches the file when the import saves,
        // which is why the reread below finds it first.
        _settings.Cached.AppPages.Add(new DFAPage { Id = "leave", Name = "Leave" });
        // A second manager writes a separate settings file in its own subfolder to serve as the
        // upload. It holds one page that is new here and one whose id already exists.
        var other = new SettingsManager(Path.Combine(_root, "other", "settings.xml"), Path.Combine(_root, "other", "backups"), new FileSystem(), null);
        other.Cached.AppPages.AddRange([new RIAPage { Id = "invoices", Name = "Invoices" }, new DFAPage { Id = "leave", Name = "Leave" }]);
        await other.Save();
        // Builds a fresh form file on each call, so each request reads the whole content from the
        // start of its own stream.
        IFormFile upload() => file("settings.xml", File.ReadAllText(Path.Combine(_root, "other", "settings.xml")));
        var import = new AdministrationImportController(mediator);

        var found = ok<SettingsFileImportResponse>(await import.UploadSettingsFile(new ParseFileModel { SettingsFile = upload() }, default));
        // Pages are chosen by name, not by id. Both are asked for, but only the one that does not
        // already exist is imported.
        var imported = ok<SettingsFileImportResponse>(await import.ImportAppPagesFromSettings(
            new ImportAppPagesFromSettingsModel { AppPagesToImport = ["Invoices", "Leave"], SettingsFile = upload() }, default));

        // Exists is true only for leave, which matches a page already in the current settings;
        // Type is the stored page class name.
        Assert.Equal([("invoices", "RIAPage", false), ("leave", "DFAPage", true)], found.AppPages.Select(p => (p.Id, p.Type, p.Exists)));
        Assert.Equal([("invoices", true), ("leave", false)], imported.AppPages.Select(p => (p.Id, p.Imported)));
        // Rereading from disk through a new manager shows that the import was saved, with the
        // imported page appended after the existing one.
        Assert.Equal(["leave", "invoices"], new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), new FileSystem(), null)
            .Cached.AppPages.Select(p => p.Id));
        // A file that is not a settings file is refused with 400 at upload, before any import
        // runs.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => import.UploadSettingsFile(new ParseFileModel { SettingsFile = file("notes.txt", "not settings") }, default));
        Assert.Equal(400, refused.Status);
    }

    /// <summary>
    /// Wraps UTF-8 text as an uploaded file covering the whole stream, with form field name files
    /// and the given file name.
    /// </summary>
    private static IFormFile file(string name, string content)
    {
        var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content));
        return new FormFile(stream, 0, stream.Length, "files", name);
    }

    /// <summary>The site folder "~" stands for, as the web host resolves it.</summary>
    private sealed class SiteFolder(string root) : IPathResolverHelper
    {
        /// <summary>
        /// Strips any run of leading tilde and slash characters before joining, so
        /// ~/App_Data/Resources resolves to App_Data/Resources under the temporary root.
        /// </summary>
        public string Resolve(string path) => Path.Combine(root, path.TrimStart('~', '/', '\\'));
    }

    /// <summary>
    /// A permission cache that holds nothing: every lookup answers null and every clear does
    /// nothing.
    /// </summary>
    private sealed class NoPermissionCache : IIndexingPermissionCache
    {
        public Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false) => Task.FromResult<IUserPermissions>(null);
        public Task ClearPermissionsForUser(string userId) => Task.CompletedTask;
        public Task ClearPermissions() => Task.CompletedTask;
        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }
}
