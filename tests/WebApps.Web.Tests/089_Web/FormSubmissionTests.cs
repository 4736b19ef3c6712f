using System.Security.Claims;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Azure.Storage.Blobs;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using MimeKit;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Submissions.Queries;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Requests.Apps.Forms;
using UglyToad.PdfPig;
using WebApps.Admin.Tests.Shared;
using WebApps.Integrations.Tests;
using FormSessions = PriraTor.WebApps.Forms.Sessions.ISessionService;

namespace WebApps.Web.Tests;

/// <summary>
/// A form filled in and submitted on the host (SubmitFormRequest, as FormsController sends it, behind the licence): the
/// forms app stores it, approves it (the page has no review) and runs its outputs, each with the page's PDF item (the
/// form's PDF, laid out by the page's PDF generator): to a folder, by mail to an SMTP listener and to a blob container on
/// Azurite.
/// </summary>
[Collection("Web app")]
public class FormSubmissionTests(WebApp app)
{
    [Fact]
    public async Task A_submitted_form_is_stored_and_its_PDF_goes_to_each_output()
    {
        await using var smtp = await SmtpCapture.Start();
        using var azurite = new Azurite();
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        var settings = root.Resolve<SettingsManager>();
        var notifications = settings.Cached.NotificationSettings;
        (notifications.SmtpHostName, notifications.SmtpPort, notifications.SmtpFromAdddress, notifications.SmtpSecurity) = ("127.0.0.1", smtp.Port.ToString(), "forms@example.test", SmtpSecurity.None);
        var blobs = new AzureStorageExternalConnection
        {
            Id = Guid.NewGuid(), Name = "Azurite", AuthenticationType = "AzureStorage.AuthenticationType.ConnectionString",
            ConnectionString = root.Resolve<IEncryptionHelper>().Encrypt(azurite.ConnectionString)
        };
        settings.Cached.ExternalConnections.Add(blobs);
        ArtefactOutputItem pdf() => new() { Artefacts = ["PriraTor.ArtefactGenerator.Pdf"] };
        var folder = Path.Combine(app.Folder, "leave-requests");
        var page = new DFAPage
        {
            Id = "submit-leave", Name = "Leave request", Enabled = true,
            Fields = [new CustomField { FieldName = "leaveType", DisplayName = "Type of leave" }, new NumericField { FieldName = "days", DisplayName = "Days away" }]
        };
        page.OutputSettings.Artefacts.Add(new PdfArtefactConfiguration());
        page.OutputSettings.Outputs.AddRange([
            new FilesystemOutputConfiguration { OutputDirectory = folder, Items = [pdf()] },
            new EmailOutputConfiguration
            {
                ToAddress = "hr@example.test", Subject = "Leave request", FromAddress = "forms@example.test", BodyType = EmailBodyType.EmailContent,
                HtmlContent = Convert.ToBase64String("<p>Leave requested</p>"u8.ToArray()), Items = [pdf()]
            },
            new AzureBlobStorageOutputConfiguration { ExternalConnectionId = blobs.Id, Container = "leave", OutputDirectory = "requests", Items = [pdf()] }]);
        settings.Cached.AppPages.Add(page);
        await settings.Save();

        ISubmission submission;
        await using (var scope = RunUsers.AdminScope(app))
        {
            var session = await scope.Resolve<FormSessions>().CreateNew(page.Id, CancellationToken.None);
            var form = new FormCollection(new Dictionary<string, StringValues>
            {
                [SubmitFormRequest.ActionKey] = SubmitFormRequest.Actions.Submit, ["norvetra.sessionId"] = session.ToString(),
                ["leaveType"] = "Annual leave", ["days"] = "3"
            });
            var result = await scope.Resolve<IMediator>().Send(new SubmitFormRequest(form, page.Id, root.Resolve<IHttpContextAccessor>().HttpContext!.User));
            Assert.Null(result.Error);
            submission = (await scope.Resolve<IMediator>().Send(new SubmissionQuery(Guid.Parse(result.SubmissionId))))!;
            var stored = await scope.Resolve<IFormStorageRepository>().GetForm(submission.Form.Id, page.Id, CancellationToken.None);
            Assert.Equal("Annual leave", ((SingleMetadataItem)stored.Metadata["leaveType"]).Value);
        }

        var container = new BlobServiceClient(azurite.ConnectionString).GetBlobContainerClient("leave");
        // The outputs run side by side; a file and a blob are made empty, then written.
        for (var waited = 0; waited < 300 && !(Directory.Exists(folder) && Directory.GetFiles(folder).Any(f => new FileInfo(f).Length > 0) && smtp.Received.Count > 0
                 && container.Exists() && container.GetBlobs().Any(b => b.Properties.ContentLength > 0)); waited++)
            await Task.Delay(100);

        // Each output runs on its own, with the form laid out again for it.
        var written = File.ReadAllBytes(Assert.Single(Directory.GetFiles(folder, "*.pdf")));
        using var mailed = new MemoryStream();
        await ((MimePart)Assert.Single(Assert.Single(smtp.Received).Attachments)).Content.DecodeToAsync(mailed);
        var blob = (await container.GetBlobClient(Assert.Single(container.GetBlobs()).Name).DownloadContentAsync()).Value.Content.ToArray();
        foreach (var output in new[] { written, mailed.ToArray(), blob })
        {
            using var document = PdfDocument.Open(output);
            var text = string.Join("\n", document.GetPages().Select(p => p.Text));
            Assert.All(new[] { "Leave request", "Type of leave", "Annual leave", "Days away", "3" }, expected => Assert.Contains(expected, text));
        }
    }
}
