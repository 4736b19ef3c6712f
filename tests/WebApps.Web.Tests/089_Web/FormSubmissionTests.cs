/*
 * Drives two form submissions through the mediator inside an administrator scope and checks what
 * leaves the app afterwards. The first test points the cached notification settings at a local
 * SMTP capture, adds an encrypted Azurite connection and a page with three outputs, saves the
 * settings, submits, then polls until every output has produced a non-empty PDF and extracts text
 * from each. The second test sets up a payment instance and a paid page over the admin HTTP API,
 * submits a card token, and inspects the first request the local gateway server recorded. Both
 * tests use the shared app of the "Web app" collection.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Azure.Storage.Blobs;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using MimeKit;
using Newtonsoft.Json.Linq;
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
using Stubs.MerchantWarriorService;
using UglyToad.PdfPig;
using WebApps.Admin.Tests.Shared;
using WebApps.Integrations.Tests;
using FormSessions = PriraTor.WebApps.Forms.Sessions.ISessionService;

namespace WebApps.Web.Tests;

/// <summary>
/// A form filled in and submitted on the host (SubmitFormRequest, as FormsController sends it, behind the licence): the
/// forms app stores it, approves it (the page has no review) and runs its outputs, each with the page's PDF item (the
/// form's PDF, laid out by the page's PDF generator): to a folder, by mail to an SMTP listener and to a blob container on
/// Azurite. A form on a page whose Merchant Warrior payment an administrator set up through the admin API is charged on the
/// stand-in with the settings as posted.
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
        // The SMTP host, port, sender and security are changed on the cached notification settings
        // object and saved together with the page below; SmtpSecurity.None matches the plain
        // capture listener.
        var notifications = settings.Cached.NotificationSettings;
        (notifications.SmtpHostName, notifications.SmtpPort, notifications.SmtpFromAdddress, notifications.SmtpSecurity) = ("127.0.0.1", smtp.Port.ToString(), "forms@example.test", SmtpSecurity.None);
        // The connection string is stored encrypted through the app's IEncryptionHelper, and the
        // blob output below refers to this connection only by its Id.
        var blobs = new AzureStorageExternalConnection
        {
            Id = Guid.NewGuid(), Name = "Azurite", AuthenticationType = "AzureStorage.AuthenticationType.ConnectionString",
            ConnectionString = root.Resolve<IEncryptionHelper>().Encrypt(azurite.ConnectionString)
        };
        settings.Cached.ExternalConnections.Add(blobs);
        // A local function, so each output gets its own ArtefactOutputItem instance rather than
        // sharing one; each item names the PDF artefact generator by its string id.
        ArtefactOutputItem pdf() => new() { Artefacts = ["PriraTor.ArtefactGenerator.Pdf"] };
        // The folder sits under the fixture's run folder and is not created here; the polling loop
        // waits for it to exist.
        var folder = Path.Combine(app.Folder, "leave-requests");
        // The field names are the keys the posted form uses below, and the display names are among
        // the strings the PDF text check expects.
        var page = new DFAPage
        {
            Id = "submit-leave", Name = "Leave request", Enabled = true,
            Fields = [new CustomField { FieldName = "leaveType", DisplayName = "Type of leave" }, new NumericField { FieldName = "days", DisplayName = "Days away" }]
        };
        // Adds the page-level PDF configuration that the outputs' PDF items draw from.
        page.OutputSettings.Artefacts.Add(new PdfArtefactConfiguration());
        // The email body is HTML given as base64, selected by EmailBodyType.EmailContent; the blob
        // output writes under the "requests" directory of the "leave" container through the
        // connection added above.
        page.OutputSettings.Outputs.AddRange([
            new FilesystemOutputConfiguration { OutputDirectory = folder, Items = [pdf()] },
            new EmailOutputConfiguration
            {
                ToAddress = "hr@example.test", Subject = "Leave request", FromAddress = "forms@example.test", BodyType = EmailBodyType.EmailContent,
                HtmlContent = Convert.ToBase64String("<p>Leave requested</p>"u8.ToArray()), Items = [pdf()]
            },
            new AzureBlobStorageOutputConfiguration { ExternalConnectionId = blobs.Id, Container = "leave", OutputDirectory = "requests", Items = [pdf()] }]);
        settings.Cached.AppPages.Add(page);
        // One save covers the SMTP settings, the new connection and the page.
        await settings.Save();

        ISubmission submission;
        await using (var scope = RunUsers.AdminScope(app))
        {
            // A new session for the page must exist before submitting; its id is posted under the
            // session key, and the action key set to Submit marks the post as a submission.
            var session = await scope.Resolve<FormSessions>().CreateNew(page.Id, CancellationToken.None);
            var form = new FormCollection(new Dictionary<string, StringValues>
            {
                [SubmitFormRequest.ActionKey] = SubmitFormRequest.Actions.Submit, ["norvetra.sessionId"] = session.ToString(),
                ["leaveType"] = "Annual leave", ["days"] = "3"
            });
            // The user comes from the root IHttpContextAccessor's current HttpContext; the
            // null-forgiving operator means a missing context throws here instead of posting
            // without a user.
            var result = await scope.Resolve<IMediator>().Send(new SubmitFormRequest(form, page.Id, root.Resolve<IHttpContextAccessor>().HttpContext!.User));
            Assert.Null(result.Error);
            // The result carries the submission id as a string, so it is parsed as a Guid to query
            // the stored submission.
            submission = (await scope.Resolve<IMediator>().Send(new SubmissionQuery(Guid.Parse(result.SubmissionId))))!;
            var stored = await scope.Resolve<IFormStorageRepository>().GetForm(submission.Form.Id, page.Id, CancellationToken.None);
            // Posted values are read back as metadata keyed by field name; the cast fails if the
            // stored value has another metadata type.
            Assert.Equal("Annual leave", ((SingleMetadataItem)stored.Metadata["leaveType"]).Value);
        }

        // The loop below gives up quietly after about 30 seconds (300 waits of 100 ms); it asserts
        // nothing itself, so the Assert.Single calls that follow report whichever output is
        // missing.
        var container = new BlobServiceClient(azurite.ConnectionString).GetBlobContainerClient("leave");
        // The outputs run side by side; a file and a blob are made empty, then written.
        for (var waited = 0; waited < 300 && !(Directory.Exists(folder) && Directory.GetFiles(folder).Any(f => new FileInfo(f).Length > 0) && smtp.Received.Count > 0
                 && container.Exists() && container.GetBlobs().Any(b => b.Properties.ContentLength > 0)); waited++)
            await Task.Delay(100);

        // Each output runs on its own, with the form laid out again for it.
        var written = File.ReadAllBytes(Assert.Single(Directory.GetFiles(folder, "*.pdf")));
        // Assert.Single on the received messages and then on the attachments requires exactly one
        // mail with exactly one attachment; its content is decoded from the transfer encoding into
        // this stream.
        using var mailed = new MemoryStream();
        await ((MimePart)Assert.Single(Assert.Single(smtp.Received).Attachments)).Content.DecodeToAsync(mailed);
        // Exactly one blob must exist in the container, and its whole content is downloaded into
        // memory.
        var blob = (await container.GetBlobClient(Assert.Single(container.GetBlobs()).Name).DownloadContentAsync()).Value.Content.ToArray();
        // The file, the mailed attachment and the blob are checked the same way, so each must
        // carry the page name, both field labels and both posted values.
        foreach (var output in new[] { written, mailed.ToArray(), blob })
        {
            using var document = PdfDocument.Open(output);
            // Text from every page is joined, so each expected string may appear on any page.
            var text = string.Join("\n", document.GetPages().Select(p => p.Text));
            Assert.All(new[] { "Leave request", "Type of leave", "Annual leave", "Days away", "3" }, expected => Assert.Contains(expected, text));
        }
    }

    [Fact]
    public async Task A_submitted_forms_merchant_warrior_payment_reaches_the_stand_in_with_the_settings_as_posted()
    {
        // The gateway server is started with the same merchant id and key the payment instance is
        // configured with, and set to approve payments.
        await using var gateway = await MerchantWarriorServer.StartAsync("merchant-1", "key-1");
        gateway.ApprovePayments();
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // Each setting is posted as an id with a string array value; the API URL is the
            // gateway's base URL with a trailing slash.
            var created = await admin.PostAsJsonAsync("/api/administration/payments/instances", new
            {
                name = "Merchant Warrior", providerId = "merchantwarrior", settings = new[]
                {
                    new { id = "apiUrl", value = new[] { gateway.BaseUrl + "/" } }, new { id = "merchantUUID", value = new[] { "merchant-1" } },
                    new { id = "apiKey", value = new[] { "key-1" } }, new { id = "environment", value = new[] { "camp" } }
                }
            });
            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            // The new instance's id is read from the JSON response and used in the paid page's
            // payment configuration.
            var instanceId = (string)JObject.Parse(await created.Content.ReadAsStringAsync())["id"]!;
            // The Apple Pay merchant session's environment is kept.
            Assert.Contains("camp", await admin.GetStringAsync($"/api/administration/payments/instances/{instanceId}"));
            // The page has a single payment field "card"; its payments block links the instance by
            // id, picks the recurringCharge capability, and sets both a 20.00 AUD charge and an
            // immediateAmount of 10.00.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/administration/apps/forms/page", new
            {
                id = "paid-leave", name = "Paid leave", fields = new[] { new { type = "payment", id = "card", name = "Card" } },
                payments = new
                {
                    instanceId, capabilityId = "recurringCharge", charge = new { amount = "20.00", currency = "AUD" }, settings = new[]
                    {
                        new { id = "immediateAmount", value = new[] { "10.00" } }, new { id = "paymentFrequency", value = new[] { "cycle" } },
                        new { id = "customerName", value = new[] { "Jo Citizen" } }, new { id = "transactionProduct", value = new[] { "Leave fee" } }
                    }
                }
            })).StatusCode);
        }

        await using (var scope = RunUsers.AdminScope(app))
        {
            var session = await scope.Resolve<FormSessions>().CreateNew("paid-leave", CancellationToken.None);
            // The card field's posted value is a JSON object holding the token and key from the
            // payment frame.
            var result = await scope.Resolve<IMediator>().Send(new SubmitFormRequest(new FormCollection(new Dictionary<string, StringValues>
            {
                [SubmitFormRequest.ActionKey] = SubmitFormRequest.Actions.Submit, ["norvetra.sessionId"] = session.ToString(),
                ["card"] = """{"payframeToken":"tok-1","payframeKey":"key-9"}"""
            }), "paid-leave", scope.Resolve<IHttpContextAccessor>().HttpContext!.User));
            Assert.Null(result.Error);
        }

        // Only the first recorded request is examined: it must use processCard with the
        // immediateAmount of 10.00 rather than the 20.00 charge, the posted token, and the
        // customer name, product and frequency from the page settings.
        var sent = gateway.Payments[0];
        Assert.Equal(("processCard", "10.00", "tok-1", "Jo Citizen", "Leave fee", "cycle"),
            (sent["method"], sent["transactionAmount"], sent["payframeToken"], sent["customerName"], sent["transactionProduct"], sent["paymentFrequency"]));
    }
}
