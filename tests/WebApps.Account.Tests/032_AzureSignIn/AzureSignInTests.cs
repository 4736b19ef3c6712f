/*
 * Builds the Azure AD sign-in provider over AccountPipeline, with the OAuth service, Graph
 * service, legacy encryption helper and admin permission service registered beside it. Each call
 * resolves IAuthenticationService in a fresh scope through withProvider. With no Graph provider
 * configured, MapAuthenticatedUser builds users from the claims they arrive with. The tests follow
 * a user's mapping through reuse and a new sign-in. They also check the built-in admin's forms
 * sign-in against the encrypted admin password in settings, and user and group search.
 */
using System.Security.Claims;
using Autofac;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authentication.Azure;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Feature.OAuth;
using WebApps.Account.Tests.AccountApi;

namespace WebApps.Account.Tests.AzureSignIn;

/// <summary>
/// The Azure AD sign-in provider with its Graph service, joined as 089's OAuthModule registers them, over the account
/// pipeline's profile store and settings. Microsoft's sign-in and Graph services are not rebuilt: no Graph provider is
/// configured (AuthenticationSettings.OAuthProviderId is empty), so the provider maps users from the claims Azure AD
/// signed them in with, as it does when Graph cannot be queried.
/// </summary>
public class AzureSignInTests : IDisposable
{
    /// <summary>
    /// The authentication type every mapped principal carries, the forms-signed admin included.
    /// </summary>
    private const string AzureType = "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory";

    /// <summary>
    /// Added to the pipeline's own registrations; OAuthService and the encryption helper are single
    /// instances, and the Azure provider is what IAuthenticationService resolves to.
    /// </summary>
    private readonly AccountPipeline _app = new(builder =>
    {
        builder.RegisterType<OAuthService>().SingleInstance().As<IOAuthService>();
        builder.RegisterType<AuthenticationMicrosoftGraphService>().AsImplementedInterfaces();
        builder.RegisterType<LegacyEncryptionHelper>().As<IEncryptionHelper>().SingleInstance();
        builder.RegisterType<AdminPermissionService>().As<IAdminPermissionService>();
        builder.RegisterType<AzureActiveDirectoryAuthenticationService>().As<IAuthenticationService>();
    });

    /// <summary>
    /// A fresh id for each test instance, so the id found in the permission cache can only come
    /// from this test.
    /// </summary>
    private readonly string _userId = $"oid-{Guid.NewGuid():N}";

    public void Dispose() => _app.Dispose();

    private Task<T> withProvider<T>(Func<IAuthenticationService, Task<T>> action) =>
        _app.InScope(scope => action(scope.Resolve<IAuthenticationService>()));

    /// <summary>
    /// The identity reads its name from the "name" claim and its roles from ClaimTypes.Role claims,
    /// so Identity.Name and IsInRole read those.
    /// </summary>
    private ClaimsPrincipal azureUser(string name, params Claim[] more) =>
        new(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, _userId), new Claim("name", name) }.Concat(more),
            "AuthenticationTypes.Federation", "name", ClaimTypes.Role));

    [Fact]
    public async Task An_azure_user_is_mapped_to_the_provider_with_their_claims_and_kept_until_they_sign_in_again()
    {
        var mapped = await withProvider(p => p.MapAuthenticatedUser(azureUser("Jane Doe", new Claim(ClaimTypes.Role, "Finance"))));

        Assert.Equal(AzureType, mapped.Identity!.AuthenticationType);
        Assert.Equal("Jane Doe", mapped.Identity.Name);
        Assert.Equal("Jane Doe", mapped.FindFirst("displayName")?.Value);
        Assert.True(mapped.IsInRole("Finance"));

        // A second mapping with a changed name returns the very same principal: the first mapping
        // is kept, not rebuilt.
        var again = await withProvider(p => p.MapAuthenticatedUser(azureUser("Jane Renamed")));
        Assert.Same(mapped, again);

        // UserLoggedIn clears the user's cached permissions, and the next mapping is rebuilt,
        // picking up the new name.
        await withProvider(async p => { await p.UserLoggedIn(mapped); return 0; });
        Assert.Contains(_userId, _app.PermissionCache.Cleared);

        var afterLogin = await withProvider(p => p.MapAuthenticatedUser(azureUser("Jane Renamed")));
        Assert.Equal("Jane Renamed", afterLogin.Identity!.Name);
    }

    [Fact]
    public async Task The_built_in_admin_signs_in_through_forms_only_while_an_admin_password_is_set()
    {
        var encryption = _app.Resolve<IEncryptionHelper>();
        var formsAdmin = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "admin") }, "Forms"));

        // With no admin password in settings, the forms "admin" user gets no administrator role
        // and validation fails.
        var withoutPassword = await withProvider(p => p.MapAuthenticatedUser(formsAdmin));
        Assert.False(withoutPassword.IsInRole(GlobalAdmin.AdministratorRole));
        Assert.False(await withProvider(p => Task.FromResult(p.TryValidateUser("admin", "", out _))));

        // Settings hold the password encrypted with the same helper the provider resolves, so it
        // can be decrypted to check a sign-in.
        _app.Settings.Cached.GeneralSettings.AdminPassword = encryption.Encrypt("s3cret");

        var admin = await withProvider(p => p.MapAuthenticatedUser(formsAdmin));
        Assert.True(admin.IsInRole(GlobalAdmin.AdministratorRole));
        Assert.Equal(AzureType, admin.Identity!.AuthenticationType);
        Assert.True(await withProvider(p => Task.FromResult(p.TryValidateUser("admin", "s3cret", out _))));
        Assert.False(await withProvider(p => Task.FromResult(p.TryValidateUser("admin", "wrong", out _))));
    }

    [Fact]
    public async Task Without_a_graph_provider_only_the_built_in_admin_is_listed()
    {
        _app.Settings.Cached.GeneralSettings.AdminPassword = _app.Resolve<IEncryptionHelper>().Encrypt("s3cret");

        // Searching by id "admin" returns only the built-in admin, while the term search and the
        // group listing return nothing, with no Graph provider to ask.
        var admin = await withProvider(p => Task.FromResult(p.GetUsers(new Filter { Id = "admin" }).ToList()));
        var others = await withProvider(p => Task.FromResult(p.GetUsers(new Filter { Term = "jane" }).ToList()));
        var groups = await withProvider(p => Task.FromResult(p.GetGroups().ToList()));

        Assert.Equal("admin", Assert.Single(admin).Id);
        Assert.Empty(others);
        Assert.Empty(groups);
    }

    /// <summary>
    /// Plain init-only values for IUserSearchFilter; properties not set stay null and Limit stays
    /// 0.
    /// </summary>
    private sealed class Filter : IUserSearchFilter
    {
        public string Term { get; init; }
        public string Role { get; init; }
        public string Id { get; init; }
        public string Email { get; init; }
        public string Name { get; init; }
        public int Limit { get; init; }
    }
}
