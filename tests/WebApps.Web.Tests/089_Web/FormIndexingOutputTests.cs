using System.Security.Claims;
using Autofac;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using IndexingOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.IndexingOutputConfiguration;

namespace WebApps.Web.Tests;

/// <summary>
/// The forms app's indexing output (051's IndexingOutputStrategy) in the host: an approved form's output to an indexing
/// page is run by the forms process manager, which bundles the form's metadata and enqueues it in the page's queue.
/// </summary>
[Collection("Web app")]
public class FormIndexingOutputTests(WebApp app)
{
    [Fact]
    public async Task A_form_output_to_the_indexing_app_enqueues_an_item_holding_the_forms_fields()
    {
        var typeId = Guid.NewGuid();
        await using (var scope = RunUsers.AdminScope(app))
        {
            scope.Resolve<IPageService>().CreatePage(new RIAPage
            {
                Id = "forms-intake", Name = "Forms intake", Enabled = true, Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>(),
                Queues = { new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = typeId, Name = "Inbox", Default = true } },
                DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
            });
            await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage("forms-intake");
        }
        var queueId = Guid.Empty;
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            queueId = await scope.Resolve<IndexingReadContext>().Queues.Where(q => q.TypeId == typeId).Select(q => q.Id).FirstOrDefaultAsync();
            return queueId != Guid.Empty;
        }, "The indexing page's queue never reached the read model");

        var toIndexing = new IndexingOutputConfiguration
        {
            Target = new QueueLookup { Page = new PageTarget { Id = "forms-intake" } },
            Items = [new MetadataJsonOutputItem { FileName = "claim" }]
        };
        var page = new DFAPage { Id = "output-claims", Name = "Claims", Enabled = true };
        page.OutputSettings.Outputs.Add(toIndexing);
        var settings = root.Resolve<SettingsManager>();
        settings.Cached.AppPages.Add(page);
        await settings.Save();

        Guid formOutputId, formId;
        await using (var scope = root.BeginLifetimeScope())
        {
            var repository = scope.ResolveNamed<IRepository<IDomainEvent>>("forms");
            var form = Form.Create(page.Id, "tok-" + Guid.NewGuid().ToString("N")[..6], "jo@example.test");
            repository.Add(form);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            var submission = Submission.Submit(form.Id, "jo");
            repository.Add(submission);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            form = repository.Get<Form>(form.Id);
            form.Submit(submission.Id);
            form.Submitted();
            form.Approve("reviewer");
            await repository.UnitOfWork.Commit(CancellationToken.None);
            var storage = scope.Resolve<IFormStorageRepository>();
            var data = await storage.CreateForm(form.Id, page.Id);
            data.Metadata = new MetadataCollection { new SingleMetadataItem("claimAmount") { Value = "120.50" } };
            await storage.UpdateForm(data);
            await storage.Commit();
            var output = FormOutput.Create(form.Id, toIndexing.Id, "reviewer");
            repository.Add(output);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            formOutputId = output.Id;
            formId = form.Id;
        }

        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            return scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status is FormOutputStatus.Successful or FormOutputStatus.Failed;
        }, "The form output never ran");
        await using (var scope = root.BeginLifetimeScope())
            Assert.Equal(FormOutputStatus.Successful, scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status);

        Guid fileId = Guid.Empty;
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            fileId = await scope.Resolve<IndexingReadContext>().Items.Where(i => i.QueueId == queueId).Select(i => i.File.Id).FirstOrDefaultAsync();
            return fileId != Guid.Empty;
        }, "No item reached the target queue");
        await using (var scope = root.BeginLifetimeScope())
        {
            var file = scope.Resolve<IFileStorageRepository>().Get(fileId);
            var metadata = ((PriraTor.WebApps.Bundle.IBundle)file).Metadata.OfType<SingleMetadataItem>().ToDictionary(m => m.Name, m => m.Value);
            Assert.Equal("120.50", metadata["claimAmount"]);
            Assert.Equal(formId.ToString(), metadata["formId"]);
            Assert.Equal("claim.json", file.Subject.Name);
        }
    }

    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();
}
