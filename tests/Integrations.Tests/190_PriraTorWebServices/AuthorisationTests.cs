/*
 * Checks API-key authentication, the default authorisation policy, role name mapping and the
 * in-memory user manager. Authenticate builds a new service provider for each call with the scheme
 * registered under one key, then authenticates a request carrying the header value given. The
 * policy tests show that authentication is required only once a service API key is configured.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using AuthenticationOptions = PriraTor.WebServices.AuthenticationOptions;
using PriraTor.WebServices.Authentication.ApiKey;
using PriraTor.WebServices.Authorisation;
using PriraTor.WebServices.Identity;

namespace Integrations.Tests._190_PriraTorWebServices;

public class AuthorisationTests
{
    /// <summary>
    /// A null header_value leaves the header off, which tests the missing-key case.
    /// </summary>
    private static async Task<AuthenticateResult> Authenticate(string? header_value)
    {
        var services = new ServiceCollection().AddLogging();
        // key-123 is the only key this scheme accepts.
        services.AddAuthentication().AddApiKey("key-123");
        using var provider = services.BuildServiceProvider();

        var context = new DefaultHttpContext { RequestServices = provider };
        if (header_value != null)
        {
            // The key is read from the X-Api-Key request header.
            context.Request.Headers["X-Api-Key"] = header_value;
        }

        return await context.AuthenticateAsync(ApiKeyAuthenticationOptions.AuthenticationScheme);
    }

    [Fact]
    public async Task Request_with_the_service_api_key_is_authenticated()
    {
        var result = await Authenticate("key-123");

        Assert.True(result.Succeeded);
        // A valid key signs the request in as the fixed identity "API User".
        Assert.Equal("API User", result.Principal!.Identity!.Name);
    }

    [Fact]
    public async Task Missing_or_wrong_api_key_fails()
    {
        // No header and a wrong key fail with different messages.
        Assert.Equal("Missing Api Key", (await Authenticate(null)).Failure!.Message);
        Assert.Equal("Invalid Api Key", (await Authenticate("other")).Failure!.Message);
    }

    [Fact]
    public async Task Default_policy_requires_authentication_only_when_an_api_key_or_identity_management_is_set()
    {
        var open = await new AuthorisationPolicyProvider(new AuthenticationOptions()).GetDefaultPolicyAsync();
        var keyed = await new AuthorisationPolicyProvider(new AuthenticationOptions { ServiceApiKey = "k" }).GetDefaultPolicyAsync();

        // With no API key configured, the default policy lets anonymous requests through.
        Assert.DoesNotContain(open.Requirements, r => r is Microsoft.AspNetCore.Authorization.Infrastructure.DenyAnonymousAuthorizationRequirement);
        Assert.Contains(keyed.Requirements, r => r is Microsoft.AspNetCore.Authorization.Infrastructure.DenyAnonymousAuthorizationRequirement);
        // Once a key is set, the policy also names the API-key scheme that has to authenticate the
        // request.
        Assert.Contains(ApiKeyAuthenticationOptions.AuthenticationScheme, keyed.AuthenticationSchemes);
    }

    [Fact]
    public async Task Unknown_policy_name_is_not_supported()
    {
        var provider = new AuthorisationPolicyProvider(new AuthenticationOptions());
        // Asking for a policy name the provider does not know throws rather than returning null.
        await Assert.ThrowsAsync<NotSupportedException>(() => provider.GetPolicyAsync("Nope"));
    }

    [Fact]
    public void Unknown_role_names_map_to_user()
    {
        // Mapping Administrator to its name and back gives Administrator again.
        Assert.Equal(UserRoles.Administrator, RoleNameMapper.Map(RoleNameMapper.Map(UserRoles.Administrator)));
        // Any name the mapper does not know becomes User.
        Assert.Equal(UserRoles.User, RoleNameMapper.Map("Someone"));
    }

    [Fact]
    public void Users_are_found_without_case_and_passwords_must_match_exactly()
    {
        var users = new UserManager();
        users.AddUser("Admin", UserRoles.Administrator, "Secret");

        var user = users.FindByName("admin");
        Assert.NotNull(user);
        Assert.True(users.CheckPassword(user!, "Secret"));
        // The user is found with a lowercase name, but a password differing only in case is
        // rejected.
        Assert.False(users.CheckPassword(user!, "secret"));
        Assert.Null(users.FindByName("other"));
        // A user with a null password matches no password, not even an empty one.
        Assert.False(users.CheckPassword(new User { Username = "x", Role = UserRoles.User, Password = null }, ""));
    }
}
