using System.Net;
using System.Text;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using Xunit.Abstractions;

namespace WebApps.Web.Tests;

[Collection("Web app")]
public class ZzExplore(WebApp app, ITestOutputHelper output)
{
    [Fact]
    public async Task Explore()
    {
        await using (var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope())
            await new CreateLocalUserHandler.Handler(scope.Resolve<SettingsManager>(), scope.Resolve<IEncryptionHelper>(), scope.Resolve<IProfileService>(), scope.Resolve<IProfileUserDefinedService>())
                .Handle(new CreateLocalUserRequest(new LocalUser { UserName = "admin", Password = "Admin-Pass-1", DisplayName = "Admin", EmailAddress = "admin@example.com" }), CancellationToken.None);
        using var client = app.Client();
        var r = await client.PostAsync("/Account/LoginForms", new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = "admin", ["password"] = "Admin-Pass-1" }));
        output.WriteLine($"signin {r.StatusCode}");
        async Task show(string method, string url, string? body = null)
        {
            var req = new HttpRequestMessage(new HttpMethod(method), url);
            if (body != null) req.Content = new StringContent(body, Encoding.UTF8, "application/json");
            var res = await client.SendAsync(req);
            var text = await res.Content.ReadAsStringAsync();
            File.AppendAllText("/tmp/089explore.txt", $"{method} {url} -> {(int)res.StatusCode}\n{text[..Math.Min(1500, text.Length)]}\n\n");
        }
        File.WriteAllText("/tmp/089explore.txt", "");
        await show("GET", "/api/administration/pages");
        await show("POST", "/api/administration/apps/indexing/page", "{\"name\":\"Run invoices\"}");
        await show("POST", "/api/administration/apps/forms/page", "{\"name\":\"Run leave form\"}");
        await show("GET", "/api/administration/pages");
        await show("GET", "/api/account");
        await show("GET", "/api/indexing/pages");
        await show("GET", "/api/indexing/queues");
        await show("GET", "/api/indexing/queues?PageId=nope");
        await show("GET", "/api/page/forms/pages");
        await show("GET", "/api/page/forms/nope/management/campaigns");
    }
}
