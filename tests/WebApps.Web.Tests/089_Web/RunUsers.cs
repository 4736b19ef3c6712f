using System.Net;
using System.Security.Claims;
using Autofac;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Encryption;

namespace WebApps.Web.Tests;

/// <summary>
/// Local users made for the run through the administration API's handler, and their sign-in on the app's sign-in page.
/// The local user "admin" is an administrator (the admin permission service names it so).
/// </summary>
internal static class RunUsers
{
    public const string AdminPassword = "Admin-Pass-1";
    private static readonly SemaphoreSlim Lock = new(1);
    private static readonly HashSet<(string, string)> Created = new();

    public static async Task Ensure(WebApp app, string userName, string password)
    {
        await Lock.WaitAsync();
        try
        {
            if (!Created.Add((app.Folder, userName)))
                return;
            await using var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
            await new CreateLocalUserHandler.Handler(scope.Resolve<SettingsManager>(), scope.Resolve<IEncryptionHelper>(),
                    scope.Resolve<IProfileService>(), scope.Resolve<IProfileUserDefinedService>())
                .Handle(new CreateLocalUserRequest(new LocalUser { UserName = userName, Password = password, DisplayName = userName, EmailAddress = $"{userName}@example.com" }), CancellationToken.None);
        }
        finally
        {
            Lock.Release();
        }
    }

    /// <summary>A client signed in as the user (its cookie container holds the sign-in cookie).</summary>
    public static async Task<(HttpClient Client, CookieContainer Cookies)> SignedIn(WebApp app, string userName, string password)
    {
        await Ensure(app, userName, password);
        var cookies = new CookieContainer();
        var client = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false }) { BaseAddress = app.Address };
        var signIn = await client.PostAsync("/Account/LoginForms", new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = userName, ["password"] = password }));
        Assert.Equal(HttpStatusCode.Redirect, signIn.StatusCode);
        return (client, cookies);
    }

    public static Task<(HttpClient Client, CookieContainer Cookies)> Admin(WebApp app) => SignedIn(app, "admin", AdminPassword);

    /// <summary>A scope whose request user is the run's administrator, as the app's sign-in validates it.</summary>
    public static ILifetimeScope AdminScope(WebApp app)
    {
        Ensure(app, "admin", AdminPassword).GetAwaiter().GetResult();
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("admin", AdminPassword, out var principal));
        root.Resolve<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = (ClaimsPrincipal)principal };
        return root.BeginLifetimeScope();
    }
}
