using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.Loader;
using Newtonsoft.Json.Linq;

namespace WebApps.Web.Tests;

/// <summary>
/// The Outlook add-in's upload service (001, built for Windows and run by its host's example, tests/OutlookAddIn.Host)
/// sends a mail item made for the run to the started app with a user's application key. The add-in and its host's
/// stand-ins are loaded from the example's build output into their own load context. The app's indexing module is
/// behind its licence, which this run does not hold: the licence's refusal is the answer the add-in gets.
/// </summary>
[Collection("Web app")]
public class OutlookAddInUploadTests(WebApp app)
{
    [Fact]
    public async Task The_addins_upload_with_an_application_key_gets_the_licences_refusal()
    {
        var (user, _) = await RunUsers.SignedIn(app, "mail-sender", "Mail-Pass-1");
        var key = (string)JObject.Parse(await (await user.PostAsJsonAsync("api/account/applications", new { })).Content.ReadAsStringAsync())["key"]!;
        user.Dispose();

        var context = new AddInContext();
        var host = context.LoadFromAssemblyName(new AssemblyName("OutlookAddIn.Host"));
        var addIn = context.LoadFromAssemblyName(new AssemblyName("OutlookAddIn"));
        var folder = Directory.CreateDirectory(Path.Combine(app.Folder, "outlook")).FullName;
        dynamic mail = host.GetType("OutlookAddIn.Host.Program")!.GetMethod("MakeMail")!.Invoke(null, new object[] { folder })!;
        var mailType = ((object)mail).GetType();
        var mails = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(mailType))!;
        mails.Add(mail);
        var settings = Activator.CreateInstance(addIn.GetType("OutlookAddIn.Models.SettingsModel")!)!;
        settings.GetType().GetProperty("ServerUrl")!.SetValue(settings, app.Address.ToString());
        settings.GetType().GetProperty("ApplicationId")!.SetValue(settings, key);
        var uploads = Activator.CreateInstance(addIn.GetType("OutlookAddIn.UploadService")!, settings)!;

        // The service shows its error in a message box, which the stand-in writes to standard error.
        var shown = new StringWriter();
        var error = Console.Error;
        Console.SetError(shown);
        try
        {
            await (Task)uploads.GetType().GetMethod("UploadEmailsToNorvetraAsync")!.Invoke(uploads, new object[] { mails, "mail-page" })!;
        }
        finally
        {
            Console.SetError(error);
        }

        // The client the add-in uses (081/212) shows a 403 as "insufficient permissions" (a 401 as "Authorization is
        // required"); the mail gets no category. The same request with the key is the licence filter's refusal.
        Assert.Contains("Cannot access resource due to insufficient permissions", shown.ToString());
        Assert.Null(mailType.GetProperty("Categories")!.GetValue(mail));
        using var pages = new HttpRequestMessage(HttpMethod.Get, "api/indexing/pages") { Headers = { Authorization = new("Key", key) } };
        var refused = await app.Client(cookies: false).SendAsync(pages);
        Assert.Equal(System.Net.HttpStatusCode.Forbidden, refused.StatusCode);
        Assert.Equal("Module RIA unlicensed", await refused.Content.ReadAsStringAsync());
    }

    /// <summary>The example host's build output (the same configuration as this test's).</summary>
    private sealed class AddInContext() : AssemblyLoadContext("outlook-add-in", isCollectible: true)
    {
        private static readonly string Folder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..",
            "OutlookAddIn.Host", "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net10.0-windows"));

        protected override Assembly? Load(AssemblyName name)
        {
            var path = Path.Combine(Folder, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
