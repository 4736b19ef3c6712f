/*
 * Builds a page in memory whose only pre-processing stage auto-processes with the Approve action,
 * and gives the page a Total field carrying a confidence rule. It then imports a file whose Total
 * value has no confidence level and runs the stage's executor directly against the store's
 * services. Settings, queue, file metadata and item are all set up before the read model is
 * projected, because the executor reads the item through the indexing read context. The test
 * checks what the executor decides for that value.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata.Values;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The auto-process pre-processing stage on an imported item whose action asks for validation: the page's field
/// rules decide whether the action is run or the stage is skipped.
/// </summary>
public class AutoProcessStageTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_confidence_rule_that_does_not_skip_a_missing_confidence_fails_a_value_that_has_none()
    {
        // The settings file and its backups sit under the store's own folder, not in a shared
        // location.
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var invoices = new SharedQueue { Name = "Invoices" };
        var approve = new CustomAction { Id = Guid.NewGuid(), Name = "Approve", Stages = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionStage>() };
        var total = new CustomField { FieldName = "Total" };
        // The rule demands at least 80. SkipIfNoConfidenceLevel is turned off, so a value with no
        // confidence level is not exempted from the rule.
        total.FieldValidationSettings.Rules.Add(new ConfidenceFieldValidation { Enabled = true, MinimumConfidenceLevel = 80, SkipIfNoConfidenceLevel = false });
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { approve }, Fields = new List<Field> { total } };
        page.Queues.Add(invoices);
        // The stage names its action by id, so the same action must also be in the page's Actions.
        page.PreProcessing.Stages.Add(new PreProcessingStage { Name = "Auto", ShortName = "auto", Processor = new AutoProcessPreProcessorStage { ActionId = approve.Id } });
        settings.Cached.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings.Cached);
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = invoices.Id, Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", TestPdf.WithLines(("Invoice", 700)));
        using (var scope = _store.Services.CreateScope())
        {
            var files = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
            // The value is given a name and text only, with no confidence level, which is the case
            // under test. It is committed before the item is created from the file.
            files.Get(file).Metadata["Total"] = new SingleMetadataItem("Total", "120.00");
            await files.Commit();
        }
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        // Projection brings the queued item into the read model that the executor's
        // IndexingReadContext queries.
        await _store.Project();
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        // The stage is taken from the page as the page service resolves it, giving the
        // AutoProcessStage that Execute takes, not the settings-model stage.
        var stage = indexingPage.PreProcessors.OfType<AutoProcessStage>().Single();

        // A fresh scope, so the executor reads the committed file and the projected item rather
        // than state tracked by the setup scope.
        using var run = _store.Services.CreateScope();
        var services = run.ServiceProvider;
        var executor = new AutoProcessPreProcessingStageExecutor(new StageResolverHelper(pages), services.GetRequiredService<IndexingReadContext>(), pages,
            services.GetRequiredService<IFileStorageRepository>(), NullLogger<AutoProcessPreProcessingStageExecutor>.Instance, null, null, null, settings);
        var result = await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), item, stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);

        // The failed rule shows up as a skipped stage with no action chosen, not as an error and
        // not as a run of Approve.
        Assert.True(result.IsSkip);
        Assert.Null(result.ActionId);
    }
}
