/*
 * Checks over plain HTTP what the started app serves for an app page when no licence is loaded,
 * and for missing or failing paths. The first test adds a forms page to the app's cached settings
 * and saves it. It then signs in, expects a redirect and reads the licence status page behind it.
 * The second test compares the HTML not-found and error pages with the plain-text answer an API
 * path gets.
 */
using System.Net;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;

namespace WebApps.Web.Tests;

/// <summary>089's licence status and error pages on the started app, over HTTP: where the unlicensed app sends an app page,
/// and what a non-API path that fails or does not exist gets.</summary>
[Collection("Web app")]
public class ErrorAndLicencePagesTests(WebApp app)
{
    [Fact]
    public async Task An_unlicensed_app_page_ends_on_the_licence_status_with_its_message()
    {
        // The settings manager is resolved in its own lifetime scope, which is disposed after the
        // save.
        await using (var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope())
        {
            var settings = scope.Resolve<SettingsManager>();
            // The cached settings are shared with the running app, so the check and the add happen
            // under a lock on the manager. The Id check keeps a repeated run from adding
            // status-upload twice.
            lock (settings)
                if (settings.Cached.AppPages.All(p => p.Id != "status-upload"))
                    settings.Cached.AppPages.Add(new FUAPage { Id = "status-upload", Name = "Status uploads" });
            // Saved after the lock is released, because an await cannot appear inside a lock
            // statement.
            await settings.Save();
        }

        var (client, _) = await RunUsers.SignedIn(app, "status-user", "Status-Pass-1");
        using (client)
        {
            // The client does not follow redirects, so the 302 itself can be asserted before its
            // Location is fetched.
            var redirect = await client.GetAsync("/app/upload/page/status-upload");
            Assert.Equal(HttpStatusCode.Redirect, redirect.StatusCode);

            var status = await client.GetAsync(redirect.Headers.Location);
            Assert.Equal(HttpStatusCode.OK, status.StatusCode);
            Assert.Equal("text/html", status.Content.Headers.ContentType!.MediaType);
            var html = await status.Content.ReadAsStringAsync();
            // The message is HTML-encoded, so the module name's quotes appear as &quot;.
            Assert.Contains("<p class=\"error-message\">It appears PriraTor WebApps is not licensed for module &quot;FUA&quot;</p>", html);
            Assert.Contains("No licence is loaded.", html);
        }
    }

    [Fact]
    public async Task A_non_API_path_gets_the_page_not_found_or_error_page_and_an_API_path_plain_text()
    {
        // The not-found page needs no sign-in.
        using (var anonymous = app.Client())
        {
            var missing = await anonymous.GetAsync("/no-such-page");
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            var html = await missing.Content.ReadAsStringAsync();
            Assert.Contains("<h1>Page not found</h1>", html);
            Assert.Contains("Status code: 404", html);

            var api = await anonymous.GetAsync("/api/no-such-api");
            Assert.Equal(HttpStatusCode.NotFound, api.StatusCode);
            // The body ends with a request id that changes on every request, so only the prefix is
            // compared.
            Assert.StartsWith("The request could not be processed: 404 | RequestId:", await api.Content.ReadAsStringAsync());
        }

        var (client, _) = await RunUsers.SignedIn(app, "error-user", "Error-Pass-1");
        using (client)
        {
            // HomeController's exception action throws; the exception handler re-executes the error page.
            var failed = await client.GetAsync("/exception");
            // The re-executed error page keeps the 500 status of the failed request.
            Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
            var html = await failed.Content.ReadAsStringAsync();
            Assert.Contains("An error occurred while processing your request.", html);
            Assert.Contains("Status code: 500", html);
        }
    }
}
