/*
 * Builds an in-memory settings model with one indexing page whose only pre-processing stage is an
 * identify-info search, stores a plain-text file, and runs that stage's executor directly against
 * it. The page is reached through LegacyPageManagementService, so the stage handed to the executor
 * is the one the page service builds from the settings, not the configuration object added to the
 * page. The context gets fresh GUIDs for its first two arguments, and no item or run is created
 * for them in the store.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The identify-info pre-processing stage on an item whose subject is no PDF and has no PDF made from it yet: there
/// is nothing to search, so the stage is skipped.
/// </summary>
public class IdentifyInfoStageTests : IDisposable
{
    /// <summary>
    /// Each test gets its own store, disposed with the class instance; xUnit creates a new instance
    /// for every test.
    /// </summary>
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_subject_with_no_pdf_to_search_skips_the_stage()
    {
        // The settings file and its backups folder sit under the store's folder, so each test's
        // settings stay apart.
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        var configuration = new IdentifyTextConfiguration();
        // The search has a term, so an empty configuration is not what this test exercises.
        configuration.SearchConfigurations.Add(new IdentifyTextSearch { SearchText = "Total" });
        page.PreProcessing.Stages.Add(new PreProcessingStage { Name = "Identify", ShortName = "identify", Processor = new IdentifyInfoProcessingStage { Configuration = configuration } });
        settings.Cached.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings.Cached);
        // The bytes do contain "Total", so a skip shows the stage did not search the text of a
        // non-PDF file.
        var file = await _store.StoreFile("note.txt", "Total 42"u8.ToArray());
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        var stage = indexingPage.PreProcessors.OfType<IdentifyInfoStage>().Single();

        using var scope = _store.Services.CreateScope();
        // Only the file repository comes from the store's services; the other collaborators are
        // built here or passed as null.
        var executor = new IdentifyInfoPreProcessingStageExecutor(new StageResolverHelper(pages), NullLogger<IdentifyInfoPreProcessingStageExecutor>.Instance,
            scope.ServiceProvider.GetRequiredService<IFileStorageRepository>(), null, null, settings);
        // StageId is set from the resolved stage, so the context and the stage argument name the
        // same stage.
        var result = await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), Guid.NewGuid(), stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);

        // Both flags are checked, because a skipped result must not also be reported as an error.
        Assert.True(result.IsSkip && !result.IsError);
    }
}
