/*
 * Runs headless Chromium against the started app and checks the DOM it prints: first the sign-in
 * form, then the page that an app page's redirect points to. The redirect is taken from a
 * signed-in HttpClient, and Chromium fetches only its Location. Each Chromium run gets its own
 * temporary profile folder, which dumpDom deletes afterwards.
 */
using System.Diagnostics;
using System.Net;

namespace WebApps.Web.Tests;

/// <summary>The started app's sign-in page and the page an app page sends the unlicensed app's user to, as headless
/// Chromium draws them (Debian's chromium package; CI installs it).</summary>
[Collection("Web app")]
public class ChromiumTests(WebApp app)
{
    [Fact]
    public async Task Chromium_draws_the_sign_in_form_and_the_licence_status_an_app_page_sends_to()
    {
        // Fetched without signing in, because Chromium starts with an empty profile and shares no
        // cookies with any HttpClient.
        var signIn = await dumpDom("/Account/LoginForms");
        Assert.Contains("<input type=\"text\" name=\"username\"", signIn);
        Assert.Contains("<input type=\"password\" name=\"password\"", signIn);
        Assert.Contains("<button type=\"submit\">Sign in</button>", signIn);

        // The upload page must exist before it is requested. The signed-in client keeps the
        // session, and Chromium later loads the status page without it.
        await LayoutTests.EnsureUploadPage(app);
        var (client, _) = await RunUsers.SignedIn(app, "chromium-user", "Chromium-Pass-1");
        using (client)
        {
            var redirect = await client.GetAsync("/app/upload/page/layout-upload");
            Assert.Equal(HttpStatusCode.Redirect, redirect.StatusCode);
            // OriginalString keeps the Location exactly as sent. dumpDom resolves it with new
            // Uri(app.Address, path), which also accepts an absolute address.
            var status = await dumpDom(redirect.Headers.Location!.OriginalString);
            Assert.Contains("<h1>Licence status</h1>", status);
            Assert.Contains("not licensed for module \"FUA\"", status);
        }
    }

    /// <summary>The DOM headless Chromium builds from the app's page at the path.</summary>
    private async Task<string> dumpDom(string path)
    {
        const string chromium = "/usr/bin/chromium";
        // Fails with an install hint instead of the exception Process.Start would throw for a
        // missing file.
        Assert.True(File.Exists(chromium), "Chromium is not installed (apt-get install chromium)");
        // A fresh user-data folder for each run means runs share no profile state.
        var profile = Directory.CreateTempSubdirectory("chromium-").FullName;
        try
        {
            var start = new ProcessStartInfo(chromium) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var argument in new[] { "--headless", "--no-sandbox", "--disable-gpu", $"--user-data-dir={profile}", "--dump-dom", new Uri(app.Address, path).ToString() })
                start.ArgumentList.Add(argument);
            using var process = Process.Start(start)!;
            // Standard error is drained at the same time as standard output. Reading only one to
            // the end while the other pipe's buffer fills could block Chromium.
            var error = process.StandardError.ReadToEndAsync();
            var dom = await process.StandardOutput.ReadToEndAsync();
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            // Output is already read to its end, so this waits only for the exit. After 60 seconds
            // the token makes it throw OperationCanceledException.
            await process.WaitForExitAsync(timeout.Token);
            // On a non-zero exit, Chromium's standard error becomes the assertion message.
            Assert.True(process.ExitCode == 0, await error);
            return dom;
        }
        finally
        {
            // An IOException while removing the profile is ignored, so cleanup does not replace
            // the test's own result.
            try { Directory.Delete(profile, true); } catch (IOException) { }
        }
    }
}
