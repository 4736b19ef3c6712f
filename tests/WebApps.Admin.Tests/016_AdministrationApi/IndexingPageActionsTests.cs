/*
 * Drives the indexing apps controller through MediatR for two cases, each with its own service
 * provider over settings in this instance's temporary folder. The first case creates a page with a
 * custom action that has a route stage, a converter pre-processing stage and a folder import with
 * a move cleanup. It checks the page the controller returns, then reads the settings file again
 * with a fresh SettingsManager to check the stored configuration types. The second case asks for
 * the "Submit" action template for two page ids in turn and checks that the filesystem stage's
 * directory is built from each id. xUnit creates a new instance for each test, so each test gets
 * its own folder, which Dispose deletes.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.API.Controllers.Apps;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.License;
using StoredStages = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using StoredImports = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using StoredProcessors = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// An indexing page created through the indexing apps controller (AdministrationAppsIndexingController) with a
/// custom action, a pre-processing stage and a folder import is stored with them (the action's stage, the stage's
/// processor, the import's cleanup) and read back with them, over a settings file made for the test. No licence is installed: the licence service answers that the module is over its limit.
/// </summary>
public sealed class IndexingPageActionsTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, so the settings files of different tests never meet.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-indexing-actions-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Every call builds a new manager over the same two files, so a later call sees what an
    /// earlier one saved rather than sharing its in-memory state.
    /// </summary>
    private SettingsManager newSettings() =>
        new(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), new FileSystem(), null);

    [Fact]
    public async Task An_indexing_page_created_with_an_action_a_stage_and_an_import_is_stored_and_read_back_with_them()
    {
        var settings = newSettings();
        // The admin permission service and the owner permission executor share this settings
        // instance, so they decide on the same pages and admin lists.
        var admins = new AdminPermissionService(settings);
        var queues = new RecordingQueueCreator();
        // The using declaration disposes the provider and its singletons at the end of the test.
        using var services = new ServiceCollection()
            .AddSingleton(settings)
            .AddSingleton<IFileSystem>(new FileSystem())
            .AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance)
            .AddTransient(typeof(ILogger<>), typeof(Logger<>))
            .AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "admin")], "test")))
            .AddSingleton<IAdminPermissionService>(admins)
            .AddSingleton<IPermissionsService>(new IntrospectivePermissionsService([new AppPageOwnerPermissionExecutor(settings, admins)]))
            .AddSingleton<IFieldPostMapStrategy, FieldPostMapStrategy>()
            .AddSingleton<IPermissionsPostMapStrategy>(new PermissionsPostMapStrategy(null!, settings))
            .AddSingleton<IQueueCreator>(queues)
            .AddSingleton<ILicenseService, UnlicensedService>()
            .AddSingleton<IIndexingPermissionCache, NoPermissionCache>()
            .AddSingleton<IExportService, JsonExportService>()
            .AddSingleton<ExportBundleFactory>()
            .AddSingleton<IPageCloner<IAppPage>, IndexingPageCloner>()
            .AddSingleton<IPageCloner, PageCloner>()
            .AddSingleton<IPageService, LegacyPageService>()
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationAppsIndexingController).Assembly))
            .BuildServiceProvider();
        var controller = new AdministrationAppsIndexingController(services.GetRequiredService<IMediator>());
        var actionId = Guid.NewGuid();

        // The route stage asks for a queue to be created, which is why the queue creator must see
        // "invoices" afterwards.
        var created = await controller.CreatePage(new IndexingPage
        {
            Id = "invoices", Name = "Invoices",
            Actions =
            [
                new IndexingCustomAction
                {
                    // The action id is fixed here so that the same id can be compared after the
                    // round trip.
                    Id = actionId, Name = "Send to review", Alias = "review",
                    Stages = [new IndexingCustomActionRouteStage { Name = "Route", Comments = "to review", CreateQueue = true }]
                }
            ],
            PreProcessing = new Pipeline
            {
                Stages = [new PipelineStage { Name = "Convert", ShortName = "conv", Processor = new ConverterProcessor { Recursive = true, ConvertWord = false } }]
            },
            Imports =
            [
                new IndexingFileSystemImportModel
                {
                    Name = "Inbox", Enabled = true, ImportDirectory = "/data/inbox", Depth = FileSystemDepthModel.Root,
                    FileExtensions = [".pdf"], Cleanup = new IndexingMoveCleanupModel { MoveDestination = "/data/done" }
                }
            ]
        }, default);

        // The cast to OkObjectResult fails with an exception if the controller answered anything
        // but 200 with a value.
        var page = (IndexingPage)((OkObjectResult)created).Value!;
        var action = Assert.Single(page.Actions);
        Assert.Equal((actionId, "Send to review", "review"), (action.Id, action.Name, action.Alias));
        var route = Assert.IsType<IndexingCustomActionRouteStage>(Assert.Single(action.Stages!));
        Assert.Equal(("Route", "to review", true), (route.Name, route.Comments, route.CreateQueue));
        // Exactly one EnsureQueuesCreatedForPage call was made, for "invoices". Any other call on
        // the queue creator would have thrown.
        Assert.Equal(["invoices"], queues.Pages);
        var stage = Assert.Single(page.PreProcessing.Stages);
        var converter = Assert.IsType<ConverterProcessor>(stage.Processor);
        Assert.Equal(("Convert", "conv", true, false), (stage.Name, stage.ShortName, converter.Recursive, converter.ConvertWord));
        var import = Assert.IsType<IndexingFileSystemImportModel>(Assert.Single(page.Imports));
        // No import Id was sent, so a non-empty Guid shows that one was assigned during creation.
        Assert.NotEqual(Guid.Empty, import.Id);
        Assert.Equal(("Inbox", "/data/inbox", FileSystemDepthModel.Root, ".pdf"), (import.Name, import.ImportDirectory, import.Depth, Assert.Single(import.FileExtensions)));
        Assert.Equal("/data/done", Assert.IsType<IndexingMoveCleanupModel>(import.Cleanup).MoveDestination);

        // This reads the file with a new manager, so the assertions below check what was saved
        // rather than objects still held by the request.
        var stored = Assert.IsType<RIAPage>(newSettings().Cached.AppPages.Single(p => p.Id == "invoices"));
        var storedRoute = Assert.IsType<StoredStages.RouteActionStage>(Assert.Single(Assert.Single(stored.Actions).Stages));
        Assert.Equal("to review", storedRoute.Comments);
        var storedStage = Assert.Single(stored.PreProcessing.Stages);
        // The stored stage must carry the same id that the returned stage reported, so the
        // response and the file agree on identity.
        Assert.Equal((stage.Id, "Convert"), (storedStage.Id, storedStage.Name));
        Assert.False(Assert.IsType<StoredProcessors.ConverterPreProcessingStage>(storedStage.Processor).ConvertWord);
        var storedImport = Assert.IsType<StoredImports.FileSystemImportConfiguration>(Assert.Single(stored.Imports));
        // The model's FileSystemDepthModel.Root must come out as the configuration's
        // FileSystemDepthModeConfig.Root, together with the id assigned at creation.
        Assert.Equal((import.Id, "/data/inbox", StoredImports.FileSystemDepthModeConfig.Root), (storedImport.Id, storedImport.ImportDirectory, storedImport.Depth));
        Assert.Equal("/data/done", Assert.IsType<StoredImports.Cleanups.MoveCleanupConfiguration>(storedImport.Cleanup).MoveDestination);
    }

    [Fact]
    public async Task An_action_template_asked_for_two_pages_in_turn_gives_each_page_its_own_output_folder()
    {
        // Template requests are served from this single ConfigurationService, built over an empty
        // configuration and a fresh settings manager.
        using var services = new ServiceCollection()
            .AddSingleton(new ConfigurationService(new ConfigurationBuilder().Build(), newSettings()))
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationAppsIndexingController).Assembly))
            .BuildServiceProvider();
        var controller = new AdministrationAppsIndexingController(services.GetRequiredService<IMediator>());
        var templates = (IndexingCustomActionSummary[])((OkObjectResult)await controller.GetActionTemplates(default)).Value!;
        // Single throws unless exactly one template is named "Submit".
        var submit = templates.Single(t => t.Name == "Submit").Id;

        // The same template id is requested twice with different page ids, so any state carried
        // over from the first request would show up in the second.
        var invoices = (IndexingCustomAction)((OkObjectResult)await controller.GetActionTemplate(submit, new IndexingPage { Id = "invoices" }, default)).Value!;
        var receipts = (IndexingCustomAction)((OkObjectResult)await controller.GetActionTemplate(submit, new IndexingPage { Id = "receipts" }, default)).Value!;

        // The expected folder is "~/App_Data/RIA/" plus the page id plus "/submit". For example,
        // "invoices" gives "~/App_Data/RIA/invoices/submit", and "receipts" must not reuse it.
        Assert.Equal("~/App_Data/RIA/invoices/submit", invoices.Stages!.OfType<IndexingCustomActionFilesystemStage>().Single().Directory);
        Assert.Equal("~/App_Data/RIA/receipts/submit", receipts.Stages!.OfType<IndexingCustomActionFilesystemStage>().Single().Directory);
    }

    /// <summary>
    /// Only the per-page call is expected. The other two throw NotSupportedException, so an
    /// unexpected call fails the test.
    /// </summary>
    private sealed class RecordingQueueCreator : IQueueCreator
    {
        public List<string> Pages { get; } = [];

        public Task EnsureQueuesCreatedForPage(string pageId, CancellationToken cancellationToken = default, IPrincipal user = null!, bool skipLock = false)
        {
            Pages.Add(pageId);
            return Task.CompletedTask;
        }

        public Task EnsureQueuesCreatedForAllPages(IPrincipal user, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task<Guid> CreateQueueForType(IQueueType type, string queueName, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    }

    /// <summary>
    /// Every module is reported as over its limit, and the remaining members throw so that any use
    /// of them shows up as a failure.
    /// </summary>
    private sealed class UnlicensedService : ILicenseService
    {
        public bool EnabledPagesOverModuleLimit(string moduleType) => true;
        public IModuleLicense GetModuleLicense(IModule module) => throw new NotSupportedException();
        public int GetUsedInstances(IModule module, bool enabledOnly = false) => throw new NotSupportedException();
        public (IModuleLicense license, int used) GetModuleLicenceAndEnabledUsedInstanceCount(string moduleType) => throw new NotSupportedException();
    }

    /// <summary>
    /// This cache answers null permissions and treats every clear as done without doing anything.
    /// </summary>
    private sealed class NoPermissionCache : IIndexingPermissionCache
    {
        public Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false) => Task.FromResult<IUserPermissions>(null!);
        public Task ClearPermissionsForUser(string userId) => Task.CompletedTask;
        public Task ClearPermissions() => Task.CompletedTask;
        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }
}
