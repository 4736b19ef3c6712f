/*
 * Builds a settings manager on a temporary folder, adds a page and scan profiles to its cached
 * model, and asks the page configuration handler for that page. The handler reads the page through
 * LegacyPageManagementService on the cached model, and the scan profiles through
 * LegacyScanProfileService on the manager. Both therefore see the same in-memory settings without
 * writing them first. The Operations stub decides the result by operation name alone, and a
 * missing view permission makes the handler throw.
 */
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.ScanProfiles;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Feature.ScanProfiles;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's page configuration request, through its handler on the settings: the page's name, the
/// caller's permissions on it, and the scan profile its capture uses.
/// </summary>
public class PageConfigurationRequestTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own new directory under the system temp path, so the two tests
    /// never share settings files.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("indexing-page-").FullName;

    /// <summary>
    /// The delete is recursive, so settings.xml and the backups folder go too if the manager wrote
    /// them.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task A_viewer_gets_the_page_with_their_permissions_and_the_default_scan_profile_and_others_are_refused()
    {
        // The file paths point into the temp folder. The tests change only Cached, the in-memory
        // model.
        var settings = new SettingsManager(Path.Combine(_folder, "settings.xml"), Path.Combine(_folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        // The page has one capture field, "Supplier", which is expected back unchanged in
        // Capture.Fields.
        settings.Cached.AppPages.Add(new RIAPage { Id = "idx", Name = "Invoices", CaptureFields = new[] { "Supplier" }, Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() });
        var fallback = new ScanProfile { Id = Guid.NewGuid(), Name = "Colour" };
        var standard = new ScanProfile { Id = Guid.NewGuid(), Name = "Standard", Default = true };
        // fallback is added first and is not marked Default. Only standard's Id is expected below,
        // so the capture lists the default profile, not the first one.
        settings.Cached.ScanProfiles.AddRange(new[] { fallback, standard });
        // Both view and manage are allowed, so the manage permission can be checked in the result.
        var handler = new GetPageConfigurationHandler(new Operations(IndexingOperations.Page.View, IndexingOperations.Page.Manage),
            new LegacyPageManagementService(settings.Cached), new FieldConfigurationFactory(),
            new LegacyScanProfileService(settings, NullLogger<LegacyScanProfileService>.Instance));

        // The request names the page by its Id, "idx", and carries the caller.
        var page = await handler.Handle(new GetPageConfigurationRequest("idx", user()), CancellationToken.None);

        Assert.Equal(("idx", "Invoices"), (page.Id, page.Name));
        // The dictionary must hold exactly one entry, "manage", set to true. The view permission
        // the caller also has is not reported as an entry.
        Assert.Equal(new Dictionary<string, bool> { ["manage"] = true }, page.Permissions);
        Assert.Equal(new[] { "Supplier" }, page.Capture.Fields);
        // Only the profile marked Default is listed, as a one-element array of its Id.
        Assert.Equal(new[] { standard.Id }, page.Capture.ScanProfiles);

        // This handler allows manage but not view.
        var refused = new GetPageConfigurationHandler(new Operations(IndexingOperations.Page.Manage),
            new LegacyPageManagementService(settings.Cached), new FieldConfigurationFactory(),
            new LegacyScanProfileService(settings, NullLogger<LegacyScanProfileService>.Instance));
        // Without view, manage alone is not enough, and the handler throws
        // InvalidOperationException instead of returning the page.
        await Assert.ThrowsAsync<InvalidOperationException>(() => refused.Handle(new GetPageConfigurationRequest("idx", user()), CancellationToken.None));
    }

    [Fact]
    public async Task A_page_with_two_unnamed_fields_lists_all_its_fields()
    {
        var settings = new SettingsManager(Path.Combine(_folder, "settings.xml"), Path.Combine(_folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        // The two HtmlFields have no FieldName; only their display names differ.
        settings.Cached.AppPages.Add(new RIAPage { Id = "idx", Name = "Invoices", CaptureFields = new[] { "Supplier" }, Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>(),
            Fields = new List<Field> { new HtmlField { DisplayName = "Instructions" }, new CustomField { FieldName = "Supplier", DisplayName = "Supplier" }, new HtmlField { DisplayName = "Notes" } } });
        var handler = new GetPageConfigurationHandler(new Operations(IndexingOperations.Page.View),
            new LegacyPageManagementService(settings.Cached), new FieldConfigurationFactory(),
            new LegacyScanProfileService(settings, NullLogger<LegacyScanProfileService>.Instance));

        var page = await handler.Handle(new GetPageConfigurationRequest("idx", user()), CancellationToken.None);

        // Three names in page order, with the unnamed fields shown by their display names. The two
        // unnamed fields must not collapse into a single entry.
        Assert.Equal(new[] { "Instructions", "Supplier", "Notes" }, page.Fields.Select(f => f.Name));
    }

    /// <summary>
    /// Every call builds a new principal for "mona". The Operations stub ignores it.
    /// </summary>
    private static IPrincipal user() => new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "mona") }, "test"));

    /// <summary>Allows the given page operations on every page.</summary>
    private class Operations(params string[] allowed) : IPermissionsService
    {
        /// <summary>
        /// Ignores the principal and the resource, so a permission granted here holds on every
        /// page.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => allowed.Contains(operation);

        /// <summary>
        /// Reports no users for any resource.
        /// </summary>
        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
