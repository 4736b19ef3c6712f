/*
 * Runs the example Outlook add-in host once for all tests, against a local listener that records
 * the web app's requests. AddInRun creates a run folder, the listener, a mail in that folder, and
 * then runs the host with the listener's URL and key. The ribbon test then calls the host's
 * callbacks, and the send test checks the upload the run already made and the mail's categories.
 */
using Microsoft.Office.Interop.Outlook;
using MimeKit;
using System.Text;
using Newtonsoft.Json.Linq;
using OutlookAddIn.Host;

namespace OutlookAddIn.Tests;

/// <summary>The example host's run, once per test run: the add-in is loaded once per process, as in Outlook.</summary>
public sealed class AddInRun : IDisposable
{
    /// <summary>
    /// The same key is given to the listener and to the host, and the send test checks that the
    /// upload's Authorization header carries it.
    /// </summary>
    public const string Key = "outlook-addin-key";

    public AddInRun()
    {
        RunFolder = Directory.CreateTempSubdirectory("outlook-addin-tests-").FullName;
        WebApp = new WebAppUploadListener(Key);
        Mail = Program.MakeMail(RunFolder);
        // The listener and the mail must exist first, since the run is given the listener's URL
        // and the mail it sends.
        Host = Program.Run(WebApp.Url, Key, RunFolder, Mail, TimeSpan.FromSeconds(30));
    }

    public string RunFolder { get; }
    public WebAppUploadListener WebApp { get; }
    public MailItem Mail { get; }
    public AddInHost Host { get; }

    public void Dispose()
    {
        WebApp.Dispose();
        Directory.Delete(RunFolder, true);
    }
}

/// <summary>
/// IClassFixture gives both tests the same AddInRun, so they check one run.
/// </summary>
public class OutlookAddInTests : IClassFixture<AddInRun>
{
    private readonly AddInRun _run;

    public OutlookAddInTests(AddInRun run) => _run = run;

    [Fact]
    public void Ribbon_callbacks_list_the_web_apps_pages_and_keep_the_chosen_one()
    {
        var host = _run.Host;
        // The listener offers a single page, labelled Mail.
        Assert.Equal(1, host.Callback("dropDownPage", "getItemCount"));
        Assert.Equal("Mail", host.Callback("dropDownPage", "getItemLabel", 0));
        Assert.Equal(WebAppUploadListener.PageId, host.Callback("dropDownPage", "getSelectedItemID"));

        // The choice is kept in the add-in's settings file.
        var settings = File.ReadAllText(Directory.GetFiles(_run.RunFolder, "settings.xml", SearchOption.AllDirectories).Single());
        Assert.Contains($"<SelectedPageId>{WebAppUploadListener.PageId}</SelectedPageId>", settings);
    }

    [Fact]
    public void Send_uploads_the_mail_with_its_attachment_to_the_pages_personal_queue()
    {
        WebAppUploadListener.Received upload;
        // The list of requests is read under a lock, the same object the lock is taken on.
        lock (_run.WebApp.Requests)
            upload = _run.WebApp.Requests.Single(r => r.Path == "/api/indexing/upload");
        Assert.Equal("Key " + AddInRun.Key, upload.Authorization);

        // The upload body is multipart, with the JSON payload and the mail file in parts named
        // "payload" and "file".
        var parts = (Multipart)MimeEntity.Load(ContentType.Parse(upload.ContentType), new MemoryStream(upload.Body));
        var payload = JObject.Parse(Encoding.UTF8.GetString(Content(parts, "payload")));
        // The upload targets the personal queue of the listener's page.
        Assert.Equal(WebAppUploadListener.PersonalQueueId.ToString(), (string)payload["target"]["queueId"]);
        Assert.StartsWith("mail_", (string)payload["filename"]);
        var metadata = payload["metadata"].ToString();
        Assert.Contains("bob@example.org", metadata);
        Assert.Contains("invoice.txt", metadata);

        var message = MimeMessage.Load(new MemoryStream(Content(parts, "file")));
        Assert.Equal("Invoice 1001", message.Subject);
        var attachment = (MimePart)message.Attachments.Single();
        Assert.Equal("invoice.txt", attachment.FileName);

        // After a successful send the mail carries the submitted category and no longer carries
        // "Pending upload".
        Assert.Contains(Program.SubmittedCategory, _run.Mail.Categories);
        Assert.DoesNotContain("Pending upload", _run.Mail.Categories);
    }

    private static byte[] Content(Multipart parts, string name)
    {
        // Finds the part whose Content-Disposition name matches, and DecodeTo undoes its transfer
        // encoding, which gives the raw bytes.
        var part = (MimePart)parts.Single(p => p.ContentDisposition.Parameters["name"] == name);
        using var content = new MemoryStream();
        part.Content.DecodeTo(content);
        return content.ToArray();
    }
}
