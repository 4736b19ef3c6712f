using Autofac;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Web.Tests;

/// <summary>
/// The form output runner in the host: an approved form's output, once created, is run by the forms process manager,
/// which lays the form out with the page's PDF generator and hands it to the page's folder output.
/// </summary>
[Collection("Web app")]
public class FormOutputRunTests(WebApp app)
{
    [Fact]
    public async Task A_created_form_output_is_run_through_the_pages_PDF_generator_to_its_folder()
    {
        var folder = Path.Combine(app.Folder, "leave-out");
        var toFolder = new FilesystemOutputConfiguration { OutputDirectory = folder, Items = [new MetadataJsonOutputItem { FileName = "metadata" }] };
        var page = new DFAPage { Id = "output-leave", Name = "Leave", Enabled = true };
        page.OutputSettings.Artefacts.Add(new PdfArtefactConfiguration { AppendUnmatchedMetadata = true });
        page.OutputSettings.Outputs.Add(toFolder);
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        var settings = root.Resolve<SettingsManager>();
        settings.Cached.AppPages.Add(page);
        await settings.Save();

        Guid formOutputId;
        await using (var scope = root.BeginLifetimeScope())
        {
            // A form, its submission and its approval, each stored in turn (as the forms read model takes them).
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
            data.Metadata = new MetadataCollection { new SingleMetadataItem("leaveType") { Value = "Annual leave" } };
            await storage.UpdateForm(data);
            await storage.Commit();
            var output = FormOutput.Create(form.Id, toFolder.Id, "reviewer");
            repository.Add(output);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            formOutputId = output.Id;
        }

        for (var waited = 0; waited < 300; waited++)
        {
            await using var scope = root.BeginLifetimeScope();
            if (scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status is FormOutputStatus.Successful or FormOutputStatus.Failed)
                break;
            await Task.Delay(100);
        }

        await using (var scope = root.BeginLifetimeScope())
            Assert.Equal(FormOutputStatus.Successful, scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status);
        Assert.Contains("Annual leave", File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "metadata*"))));
    }

    /// <summary>
    /// Stored in one commit, the form's events reach the process manager in one batch with its submission's: the
    /// submission is asked to start once for its creation and again for its form's FormSubmitted, and the form (already
    /// submitted) fails it at the first. The second start must leave the failed submission alone, so that the output's
    /// run, queued behind both, is still sent.
    /// </summary>
    [Fact]
    public async Task An_output_stored_in_one_commit_with_its_forms_submission_and_approval_is_run()
    {
        // The restart job fires once, ten seconds after the start, and sends every run still asked for: the test
        // begins after it.
        var scheduler = app.Host.Services.GetRequiredService<Quartz.IScheduler>();
        await WebApp.Until(async () => (await scheduler.GetTriggersOfJob(new Quartz.JobKey("formsProcessRestart"))).Count == 0,
            "The forms process managers' restart job never ran", 150);

        var folder = Path.Combine(app.Folder, "leave-out-together");
        var toFolder = new FilesystemOutputConfiguration { OutputDirectory = folder, Items = [new MetadataJsonOutputItem { FileName = "metadata" }] };
        var page = new DFAPage { Id = "output-leave-together", Name = "Leave", Enabled = true };
        page.OutputSettings.Outputs.Add(toFolder);
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        var settings = root.Resolve<SettingsManager>();
        settings.Cached.AppPages.Add(page);
        await settings.Save();

        Guid formId;
        await using (var scope = root.BeginLifetimeScope())
        {
            var repository = scope.ResolveNamed<IRepository<IDomainEvent>>("forms");
            var form = Form.Create(page.Id, "tok-" + Guid.NewGuid().ToString("N")[..6], "jo@example.test");
            repository.Add(form);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            var storage = scope.Resolve<IFormStorageRepository>();
            var data = await storage.CreateForm(form.Id, page.Id);
            data.Metadata = new MetadataCollection { new SingleMetadataItem("leaveType") { Value = "Sick leave" } };
            await storage.UpdateForm(data);
            await storage.Commit();
            formId = form.Id;
        }

        Guid formOutputId;
        await using (var scope = root.BeginLifetimeScope())
        {
            // The submission, the form's submission and approval, and the output, in that order in one commit.
            var repository = scope.ResolveNamed<IRepository<IDomainEvent>>("forms");
            var submission = Submission.Submit(formId, "jo");
            repository.Add(submission);
            var form = repository.Get<Form>(formId);
            form.Submit(submission.Id);
            form.Submitted();
            form.Approve("reviewer");
            var output = FormOutput.Create(formId, toFolder.Id, "reviewer");
            repository.Add(output);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            formOutputId = output.Id;
        }

        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            return scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status is FormOutputStatus.Successful or FormOutputStatus.Failed;
        }, "The form output never ran");

        await using (var scope = root.BeginLifetimeScope())
            Assert.Equal(FormOutputStatus.Successful, scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status);
        Assert.Contains("Sick leave", File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "metadata*"))));
    }
}
