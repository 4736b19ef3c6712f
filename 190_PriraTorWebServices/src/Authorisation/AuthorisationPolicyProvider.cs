/*
 * Supplies authorization policies in place of the framework's policy registry, building them once
 * from the authentication settings. The default policy accepts the application cookie, plus JWT
 * bearer and API key when those are configured. It requires an authenticated user if either of
 * those is configured, and otherwise admits everyone. The named Administrator and Manager policies
 * authenticate only through the application cookie and check role claims. There is no fallback
 * policy, and unknown names throw.
 */
using PriraTor.WebServices.Identity;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;

namespace PriraTor.WebServices.Authorisation;

public class AuthorisationPolicyProvider : IAuthorizationPolicyProvider
{
	private readonly AuthenticationOptions                     _authenticationOptions;
	private readonly AuthorizationPolicy _defaultAnonymousPolicy;
	private readonly AuthorizationPolicy _defaultAuthenticatedPolicy;
	private readonly AuthorizationPolicy _requireAdministratorRolePolicy;
	private readonly AuthorizationPolicy _requireManagerRolePolicy;

	public AuthorisationPolicyProvider(AuthenticationOptions authentication_options)
	{
		_authenticationOptions = authentication_options;

		// The cookie scheme is always listed, so cookie sign-in works alongside tokens or keys.
		// With both identity management and a key, the list is cookie, bearer, then ApiKey.
		var authentication_schemes = new List<string> { IdentityConstants.ApplicationScheme };

		if (authentication_options.IdentityManagement != null)
		{
			authentication_schemes.Add(JwtBearerDefaults.AuthenticationScheme);
		}

        if (!string.IsNullOrEmpty(authentication_options.ServiceApiKey))
        {
			authentication_schemes.Add(PriraTor.WebServices.Authentication.ApiKey.ApiKeyAuthenticationOptions.AuthenticationScheme);
		}

		// The assertion never rejects, but the listed schemes still run, so the user is populated
		// when credentials are present.
		_defaultAnonymousPolicy = new AuthorizationPolicyBuilder(authentication_schemes.ToArray()).RequireAssertion(context => true).Build();
		_defaultAuthenticatedPolicy = new AuthorizationPolicyBuilder(authentication_schemes.ToArray()).RequireAuthenticatedUser().Build();

		_requireAdministratorRolePolicy = new AuthorizationPolicyBuilder(Array.Empty<string>()).AddAuthenticationSchemes(IdentityConstants.ApplicationScheme).RequireAuthenticatedUser().RequireRole(RoleNames.Administrator).Build();
		// Manager is satisfied by either role, so an Administrator also passes it.
		_requireManagerRolePolicy       = new AuthorizationPolicyBuilder(Array.Empty<string>()).AddAuthenticationSchemes(IdentityConstants.ApplicationScheme).RequireAuthenticatedUser().RequireRole(RoleNames.Administrator, RoleNames.Manager).Build();
	}

	public Task<AuthorizationPolicy> GetDefaultPolicyAsync()
	{
		return Task.FromResult(GetDefaultPolicy());
	}

	private AuthorizationPolicy GetDefaultPolicy()
	{
		if (_authenticationOptions.IdentityManagement != null)
		{
			// If identity management is in use then require authentication by default
			return _defaultAuthenticatedPolicy;
		}

        if (!string.IsNullOrEmpty(_authenticationOptions.ServiceApiKey))
        {
            // If API key is in use then require authentication by default
            return _defaultAuthenticatedPolicy;
        }

        return _defaultAnonymousPolicy;
	}

	public Task<AuthorizationPolicy?> GetPolicyAsync(string policy_name)
	{
		// The null-forgiving operator only bridges Task<AuthorizationPolicy?> to the declared
		// return type.
		return Task.FromResult(GetPolicy(policy_name))!;
	}

	private AuthorizationPolicy? GetPolicy(string policy_name)
	{
		// Names are matched case-sensitively. Any other name throws NotSupportedException rather
		// than returning null.
		return policy_name switch
		{
			PolicyNames.Administrator => _requireAdministratorRolePolicy,
			PolicyNames.Manager       => _requireManagerRolePolicy,
			_ => throw new NotSupportedException($"Authorisation policy '{policy_name}' is not supported"),
		};
	}

	/// <summary>
	/// A null fallback leaves endpoints without authorization metadata unchecked.
	/// </summary>
	public Task<AuthorizationPolicy?> GetFallbackPolicyAsync()
	{
		return Task.FromResult((AuthorizationPolicy?)null);
	}
}
