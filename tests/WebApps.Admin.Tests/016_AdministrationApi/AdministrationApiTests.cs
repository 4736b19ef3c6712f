/*
 * Runs the administration API's request handlers through MediatR over a throwaway settings file
 * and an in-memory SQLite store, then checks what was persisted by reading the settings file back
 * with a fresh SettingsManager. AdministrationApiTests builds one service provider per test in its
 * constructor. Its send helpers route each request through IMediator, and reloaded reads the saved
 * result. Dispose releases the provider and connection and deletes the temporary folder.
 * SiteFolderTests makes a temporary folder the process working directory for each test and
 * restores the old one on dispose, so its collection turns off parallel runs.
 */
using System.IO.Abstractions;
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.API.Models.Notifications;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.API.Requests.Authentication;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers;
using PriraTor.WebApps.Administration.API.Requests.Authentication.ServiceKeys;
using PriraTor.WebApps.Administration.API.Requests.General;
using PriraTor.WebApps.Administration.API.Requests.Logs.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Notifications;
using PriraTor.WebApps.Administration.API.Requests.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's jobs through its own request handlers, resolved by MediatR from the API's
/// assembly as the web app registers them, over a settings file and a SQLite store made for each test.
/// </summary>
public class AdministrationApiTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own empty folder
    /// for the settings, backup and key files.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-api-").FullName;
    /// <summary>
    /// An in-memory SQLite database lives only while a connection to it is open, so this one
    /// connection stays open until Dispose to keep the schema created below.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly ServiceProvider _services;

    public AdministrationApiTests()
    {
        _connection.Open();
        // The one context is registered as a singleton, so the handlers and both profile services
        // share the same store.
        var storage = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        storage.Database.EnsureCreated();
        // The site folder is the working directory only for the icon test (SiteIconTests); here every
        // path the handlers use is given in full.
        var fileSystem = new FileSystem();
        // reloaded builds a second manager over these same two paths to read back what the
        // handlers saved.
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), fileSystem, null);

        var services = new ServiceCollection();
        services.AddSingleton(settings);
        services.AddSingleton<IFileSystem>(fileSystem);
        services.AddSingleton<StorageContext>(storage);
        // The same helper instance is resolved in the tests to decrypt stored values, so
        // encryption and decryption use the same key file.
        services.AddSingleton<IEncryptionHelper>(new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key.bin")));
        // The factory runs on first resolve, so settings.Cached is read at that point rather than
        // when the provider is built.
        services.AddSingleton<IProfileUserDefinedService>(_ => new ProfileUserDefinedService(storage, settings.Cached));
        // The permission cache given here returns null permissions and ignores every clear.
        services.AddSingleton<IProfileService>(provider => new ProfileService(storage, new NoPermissionCache(), settings.Cached,
            provider.GetRequiredService<IProfileUserDefinedService>()));
        // Every handler that takes an IPrincipal receives this fixed user with the id "admin".
        services.AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity(
            [new Claim(ClaimTypes.NameIdentifier, "admin"), new Claim(ClaimTypes.Name, "Site Admin")], "test")));
        // Registers every handler in the assembly that holds GetGeneralSettingsRequest, as the web
        // app does.
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(GetGeneralSettingsRequest).Assembly));
        _services = services.BuildServiceProvider();
    }

    public void Dispose()
    {
        // The recursive delete removes the settings, backup and key files written under the root.
        _services.Dispose();
        _connection.Dispose();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Resolves IMediator from the root provider on each call, so all requests in a test share the
    /// singletons above.
    /// </summary>
    private Task<T> send<T>(IRequest<T> request) => _services.GetRequiredService<IMediator>().Send(request);

    private Task send(IRequest request) => _services.GetRequiredService<IMediator>().Send(request);

    /// <summary>A settings manager reading the file the handlers wrote, as a restarted site would.</summary>
    private SettingsModel reloaded() =>
        new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), new FileSystem(), null).Cached;

    [Fact]
    public async Task General_settings_are_saved_and_a_blank_admin_password_keeps_the_stored_one()
    {
        var saved = await send(new SetGeneralSettingsRequest(new GeneralAdminSettings
        {
            AdminPassword = "Secret#1", LoginHelpTextHtml = "<p>Call the help desk</p>", QueueScannerInterval = 45, ShowIntray = true
        }));
        // Captured after the first save and before the second, so the last assertion can show that
        // the blank password left this value unchanged.
        var storedPassword = reloaded().GeneralSettings.AdminPassword;

        // A whitespace-only password; the test expects the stored encrypted password to stay the
        // same.
        await send(new SetGeneralSettingsRequest(new GeneralAdminSettings { AdminPassword = " ", LoginHelpTextHtml = "<p>Changed</p>" }));

        Assert.Equal("<p>Call the help desk</p>", saved.LoginHelpTextHtml);
        Assert.NotEqual("Secret#1", storedPassword);
        // Decrypting with the registered helper proves the stored value is the encrypted form of
        // "Secret#1" and not the plain text.
        Assert.Equal("Secret#1", _services.GetRequiredService<IEncryptionHelper>().Decrypt(storedPassword));
        var read = await send(new GetGeneralSettingsRequest());
        Assert.Equal("<p>Changed</p>", read.LoginHelpTextHtml);
        Assert.Equal(storedPassword, reloaded().GeneralSettings.AdminPassword);
    }

    [Fact]
    public async Task Notification_settings_are_stored_with_the_smtp_password_encrypted_and_a_bad_time_kept()
    {
        await send(new SetSmtpSettingsRequest(new AdminNotificationsSettings
        {
            SmtpHostName = "127.0.0.1", SmtpPort = 2525, SmtpUsername = "mailer", SmtpPassword = "Smtp#Pass", SmtpFromAdddress = "noreply@example.test"
        }));
        // A second save with an empty password and no user name; the test expects the port to
        // change to 2526 while the encrypted password from the first save is kept.
        await send(new SetSmtpSettingsRequest(new AdminNotificationsSettings { SmtpHostName = "127.0.0.1", SmtpPort = 2526, SmtpPassword = "" }));
        // The digest time cannot be parsed; the assertion below expects the response to report
        // "09:00" for it.
        var saved = await send(new SetReminderSettingsRequest(new AdminNotificationsSettings
        {
            ReminderTime = "07:45", ReminderDays = ["1", "3"], DigestTime = "not a time", RemindersEnabled = true
        }));

        var stored = reloaded().NotificationSettings;
        Assert.Equal("2526", stored.SmtpPort);
        Assert.Equal("Smtp#Pass", _services.GetRequiredService<IEncryptionHelper>().Decrypt(stored.SmtpPassword));
        // The reminder time string "07:45" is stored as RemindTime with hour 7 and minute 45.
        Assert.Equal((7, 45), (stored.RemindTime.Hour, stored.RemindTime.Minute));
        Assert.Equal(["1", "3"], stored.RemindDays);
        Assert.Equal(("07:45", "09:00", 2526), (saved.ReminderTime, saved.DigestTime, saved.SmtpPort));
        // The response never carries the SMTP password back.
        Assert.Null(saved.SmtpPassword);
    }

    [Fact]
    public async Task Provider_settings_store_a_new_openid_secret_encrypted_like_the_binding_password()
    {
        // Both secrets are sent in one request; each must be stored encrypted and decrypt back to
        // its plain text.
        await send(new SetProviderSettings(new AdminAuthenticationSettings { BindingPassword = "Bind#Pass", OpenIdSecret = "Client#Secret" }));

        var stored = reloaded().AuthenticationSettings;
        var encryption = _services.GetRequiredService<IEncryptionHelper>();
        Assert.NotEqual("Client#Secret", stored.OpenIdSecret);
        Assert.Equal(("Bind#Pass", "Client#Secret"), (encryption.Decrypt(stored.BindingPassword), encryption.Decrypt(stored.OpenIdSecret)));
    }

    [Fact]
    public async Task A_local_user_is_created_with_a_profile_listed_refused_twice_and_deleted()
    {
        await send(new CreateLocalUserRequest(new LocalUser
        {
            UserName = "jsmith", EmailAddress = "j.smith@example.test", DisplayName = "Jo Smith", Password = "Pa55word!"
        }));

        // The filter "smith" matches the user "jsmith".
        var listed = await send(new GetLocalUsersRequest(0, 10, "smith"));
        Assert.Equal("jsmith", Assert.Single(listed.LocalUsers).UserName);
        var stored = Assert.Single(reloaded().LocalUsersSettings.Users);
        Assert.Equal("Pa55word!", _services.GetRequiredService<IEncryptionHelper>().Decrypt(stored.Password));
        // Creating the user also creates a profile whose summary name is the display name.
        Assert.Equal("Jo Smith", (await _services.GetRequiredService<IProfileService>().GetSummary("jsmith")).Name);

        // "JSMITH" differs from the existing name only by letter case, and the test expects this
        // creation to fail.
        await Assert.ThrowsAnyAsync<Exception>(() => send(new CreateLocalUserRequest(new LocalUser { UserName = "JSMITH", Password = "x" })));

        // After the delete, an unfiltered list (null filter) is empty.
        await send(new DeleteLocalUserRequest("jsmith"));
        Assert.Empty((await send(new GetLocalUsersRequest(0, 10, null))).LocalUsers);
    }

    [Fact]
    public async Task A_local_user_renamed_with_a_new_password_is_stored_under_the_new_name()
    {
        await send(new CreateLocalUserRequest(new LocalUser
        {
            UserName = "jsmith", EmailAddress = "j.smith@example.test", DisplayName = "Jo Smith", Password = "Pa55word!"
        }));

        await send(new UpdateLocalUserRequest(new LocalUser
        {
            UserName = "jbrown", EmailAddress = "j.brown@example.test", DisplayName = "Jo Brown", Password = "N3w-Pa55word!"
        }, "jsmith", ""));

        // Single shows that the old "jsmith" entry was replaced and not kept beside the renamed
        // one.
        var stored = Assert.Single(reloaded().LocalUsersSettings.Users);
        Assert.Equal(("jbrown", "j.brown@example.test"), (stored.UserName, stored.EmailAddress));
        Assert.Equal("N3w-Pa55word!", _services.GetRequiredService<IEncryptionHelper>().Decrypt(stored.Password));
    }

    [Fact]
    public async Task Reordering_the_forms_report_configurations_keeps_the_indexing_ones()
    {
        var indexing = new IndexingReportConfigurationModel { Id = Guid.NewGuid(), Name = "Waiting invoices" };
        var leave = new FormsReportConfigurationModel { Id = Guid.NewGuid(), Name = "Leave forms" };
        var expenses = new FormsReportConfigurationModel { Id = Guid.NewGuid(), Name = "Expense forms" };
        // Saved in the order indexing, leave, expenses.
        foreach (var configuration in new ReportConfigurationModel[] { indexing, leave, expenses })
            await send(new SaveReportConfigurationRequest(configuration));

        // Only the two forms configurations are listed, expenses first. The stored order
        // [indexing, leave, expenses] becomes [expenses, leave, indexing], with the indexing one
        // moved after the forms ones.
        await send(new ReorderReportConfigurationsRequest([expenses.Id.ToString(), leave.Id.ToString()]));

        Assert.Equal([expenses.Id, leave.Id, indexing.Id], reloaded().ReportConfigurations.Select(c => c.Id));
    }

    [Fact]
    public async Task An_indexing_report_configuration_is_saved_and_listed()
    {
        var id = Guid.NewGuid();
        await send(new SaveReportConfigurationRequest(new IndexingReportConfigurationModel
        {
            Id = id, Name = "Waiting invoices", EnqueuedItems = true, PageIds = ["invoices"], MetadataIds = ["supplier"]
        }));

        // The request returns the API model type, while the settings hold the
        // IndexingReportConfiguration type checked below.
        var listed = Assert.IsType<IndexingReportConfigurationModel>(Assert.Single(await send(new GetIndexingReportConfigurationsRequest())));
        Assert.Equal("Waiting invoices", listed.Name);
        Assert.Equal(["invoices"], listed.PageIds);
        var stored = Assert.IsType<IndexingReportConfiguration>(Assert.Single(reloaded().ReportConfigurations));
        Assert.Equal(id, stored.Id);
        Assert.Equal(["supplier"], stored.MetadataIds);
    }

    [Fact]
    public async Task A_generated_service_key_is_added_listed_and_deleted()
    {
        var key = await send(new GenerateKeyRequest());
        var model = new ServiceKeyModel { Name = "Scanner", Key = key };

        await send(new AddServiceKeyRequest(model));
        var listed = Assert.Single(await send(new GetServiceKeysRequest()));
        // The model was added without an Id, so the delete uses the Id that the listing reports.
        await send(new DeleteServiceKeyRequest(listed.Id));

        // The generated key is 64 characters long.
        Assert.Equal(64, key.Length);
        Assert.Equal(("Scanner", key), (listed.Name, listed.Key));
        Assert.Empty(reloaded().ServiceKeySettings.ServiceKeys);
    }

    /// <summary>
    /// Hands out null permissions and ignores every clear, for profile services that need a
    /// permission cache.
    /// </summary>
    private sealed class NoPermissionCache : IIndexingPermissionCache
    {
        public Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false) => Task.FromResult<IUserPermissions>(null);
        public Task ClearPermissionsForUser(string userId) => Task.CompletedTask;
        public Task ClearPermissions() => Task.CompletedTask;
        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }
}

/// <summary>
/// The site icons and the import logs live under the site's "~/App_Data" folder, which the web host resolves
/// against its working directory; these tests make a folder the working directory for their run, so they run
/// alone.
/// </summary>
[CollectionDefinition(nameof(SiteFolderTests), DisableParallelization = true)]
public class SiteFolderCollection;

/// <summary>
/// Joins the collection defined by SiteFolderCollection, which turns off parallel runs because the
/// working directory belongs to the whole process.
/// </summary>
[Collection(nameof(SiteFolderTests))]
public class SiteFolderTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("admin-icons-").FullName;
    /// <summary>
    /// Field initialisers run before the constructor body, so this holds the working directory from
    /// before the switch below.
    /// </summary>
    private readonly string _previousDirectory = Directory.GetCurrentDirectory();
    private readonly ServiceProvider _services;
    private readonly IMediator _mediator;

    /// <summary>
    /// Registered as a singleton instance, so pages added by a test after the provider is built are
    /// seen by the handlers.
    /// </summary>
    private readonly SettingsModel _settings = new();

    public SiteFolderTests()
    {
        // Set before the services are built, so every "~/App_Data" path the handlers resolve lands
        // under this test's folder.
        Directory.SetCurrentDirectory(_root);
        var services = new ServiceCollection();
        services.AddSingleton<IFileSystem>(new FileSystem());
        services.AddSingleton(_settings);
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(GetGeneralSettingsRequest).Assembly));
        _services = services.BuildServiceProvider();
        _mediator = _services.GetRequiredService<IMediator>();
    }

    public void Dispose()
    {
        // Restored first, so the folder is no longer the working directory when it is deleted.
        Directory.SetCurrentDirectory(_previousDirectory);
        _services.Dispose();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task An_uploaded_icon_becomes_the_site_icons_and_a_missing_one_is_a_bad_request()
    {
        var png = new MemoryStream();
        // Builds a 64 by 64 image with alpha. Red is x * 4 and blue is y * 4, so the largest value
        // is 63 * 4 = 252, which fits in a byte.
        var builder = BigGustave.PngBuilder.Create(64, 64, true);
        for (var y = 0; y < 64; y++)
            for (var x = 0; x < 64; x++)
                builder.SetPixel(new BigGustave.Pixel((byte)(x * 4), 0, (byte)(y * 4), 255, false), x, y);
        builder.Save(png);
        // Rewound so the form file reads the image from its first byte.
        png.Position = 0;

        Assert.True(await _mediator.Send(new UploadIconRequest(new FormFile(png, 0, png.Length, "icon", "icon.png"))));

        // The folder is literally named "~" under the working directory, which is how these tests
        // find the handlers' output.
        var icons = Path.Combine(_root, "~", "App_Data", "Customisation", "Icons");
        using (var touch = File.OpenRead(Path.Combine(icons, "apple-touch-icon.png")))
        {
            var appleTouch = BigGustave.Png.Open(touch);
            // The uploaded 64 by 64 image is written out as a 180 by 180 touch icon.
            Assert.Equal((180, 180), (appleTouch.Width, appleTouch.Height));
        }
        var ico = File.ReadAllBytes(Path.Combine(icons, "favicon.ico"));
        // The ICO header is reserved 0, type 1 (icon) and an image count of 3, each as a
        // little-endian 16-bit value.
        Assert.Equal(new byte[] { 0, 0, 1, 0, 3, 0 }, ico[..6]);
        // Each directory entry is 16 bytes after the 6-byte header, so bytes 22 and 23 are the
        // width and height of the second image, here 16 by 16.
        Assert.Equal(new byte[] { 16, 16 }, ico[(6 + 16)..(6 + 18)]);

        // A missing file is refused with an HttpResponseException carrying status 400.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => _mediator.Send(new UploadIconRequest(null)));
        Assert.Equal((int)HttpStatusCode.BadRequest, refused.Status);
    }

    [Fact]
    public async Task An_imports_logs_are_listed_and_read_and_a_name_outside_its_folder_is_not_found()
    {
        var import = new FileSystemImportConfiguration { Name = "Scanner share" };
        _settings.AppPages.Add(new RIAPage { Id = "invoices", Name = "Invoices", Imports = [import] });
        // The log folder is named by the page id and the import's Id, beneath the imports logs
        // folder.
        var folder = Path.Combine(_root, "~", "App_Data", "_internal", "indexing", "imports", "logs", "invoices", import.Id.ToString());
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "run-1.log"), "imported 3 files");
        // A log file outside the import's log folder, which the request at the end must not
        // return.
        File.WriteAllText(Path.Combine(_root, "secret.log"), "not a log of the import");

        var imports = await _mediator.Send(new GetIndexingImportsRequest("invoices"));
        var logs = await _mediator.Send(new GetIndexingImportLogsRequest("invoices", import.Id));
        // The returned object is disposed with using, which also ends the test's use of its Log
        // stream.
        using var log = await _mediator.Send(new GetIndexingImportLogRequest("invoices", import.Id, "run-1.log"));

        // The reported type is the name of the import configuration class.
        Assert.Equal(("Scanner share", nameof(FileSystemImportConfiguration)), (Assert.Single(imports).Name, imports.Single().Type));
        Assert.Equal("run-1.log", Assert.Single(logs).Name);
        Assert.Equal("imported 3 files", new StreamReader(log.Log).ReadToEnd());
        // The name climbs out of the import's log folder with "../" segments; the test expects an
        // HttpResponseException instead of a file.
        await Assert.ThrowsAsync<HttpResponseException>(() =>
            _mediator.Send(new GetIndexingImportLogRequest("invoices", import.Id, "../../../../../../../secret.log")));
    }
}
