/*
 * Adds the forms reject handler to the store's services, saves an approved form as an
 * event-sourced aggregate, and runs the output-to-forms executor once. The executor's context
 * carries metadata that names the form and a receipt number. The executor's collaborators are
 * passed by hand: a profile stub, an action locator over empty settings, and the mediator,
 * settings, file repository and read context from one scope. Afterwards the form is read back from
 * the repository in a fresh scope, so the assertions see what was committed and not an object the
 * executor held.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Forms.Commands.Handlers;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The output-to-forms processing stage: the form its placeholder names is rejected through the forms app's own
/// command handler (051), with the comment its placeholder gives, and the form goes back to its submitter.
/// </summary>
public class OutputToFormsStageTests : IDisposable
{
    /// <summary>
    /// The constructor callback registers the reject handler, so the mediator given to the executor
    /// can reach it.
    /// </summary>
    private readonly IndexingStore _store = new(s => s.AddTransient<IRequestHandler<RejectFinalisedFormCommand>, RejectFinalisedFormCommandHandler>());

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task The_finalised_form_the_item_names_is_rejected_with_the_comment()
    {
        var form = Form.Create("expenses", "token");
        // The form goes through submit, approve and their confirming calls, so it is stored as
        // approved before the stage acts on it.
        using (var scope = _store.Services.CreateScope())
        {
            form.Submit(Guid.NewGuid());
            form.Submitted();
            form.Approve("bob");
            form.Approved("bob");
            var forms = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            forms.Add(form);
            // Committing here stores the form under its id before the stage runs.
            await forms.UnitOfWork.Commit();
        }
        // The file is a one-line PDF made by the test helper, and its id goes into the stage
        // context.
        var file = await _store.StoreFile("claim.pdf", TestPdf.WithLines(("Claim", 700)));
        // Projection runs before the executor is built with the read context from the next scope.
        await _store.Project();
        var stage = new OutputToFormsProcessorStage
        {
            Id = Guid.NewGuid(), Name = "Back to forms", Alias = "forms",
            FormIdPlaceholder = "{{ fields[\"FormId\"] }}", FormAction = "Reject", FormActionComment = "Receipt {{ fields[\"Receipt\"] }} is missing"
        };

        ProcessorStageV2Result result;
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var executor = new OutputToFormsProcessorStageV2Executor(new NoProfiles(), new ActionLocator(new LegacyPageManagementService(new SettingsModel())),
                services.GetRequiredService<IMediator>(), services.GetRequiredService<SettingsModel>(), services.GetRequiredService<IFileStorageRepository>(),
                services.GetRequiredService<IndexingReadContext>(), NullLogger<OutputToFormsProcessorStageV2Executor>.Instance);
            result = await executor.Execute(stage, new ProcessorStageV2Context
            {
                FileId = file, UserId = "alice",
                Metadata = new MetadataCollection { new SingleMetadataItem("FormId", form.Id.ToString()), new SingleMetadataItem("Receipt", "R-17") },
                Frontends = new MetadataCollection(), Stages = new MetadataCollection()
            }, CancellationToken.None);
        }

        Assert.Equal(ResultStatus.Success, result.Status);
        // The result carries the form id under the key "formId", not under the input key "FormId".
        Assert.Equal(form.Id.ToString(), ((SingleMetadataItem)result.Metadata["formId"]).Value);
        using var after = _store.Services.CreateScope();
        var rejected = after.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().GetNoTracking<Form>(form.Id);
        // The rejected form's status is compared by its string name, Saved.
        Assert.Equal("Saved", rejected.Status.ToString());
        Assert.Equal("Receipt R-17 is missing", rejected.Rejection.Comment);
    }
}
