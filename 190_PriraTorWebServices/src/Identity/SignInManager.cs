/*
 * Drives sign-in and sign-out against the cookie schemes. An external login takes three steps.
 * ConfigureExternalAuthenticationProperties tags the challenge with its provider name.
 * GetExternalLoginInfoAsync reads the external cookie on the callback and extracts the provider
 * and subject. ExternalLoginSignInAsync drops that cookie and issues the application cookie.
 * Password sign-in checks credentials through IUserManager and issues the same cookie. Both paths
 * build a fresh principal from the User record, so the only provider claim carried over is the
 * authentication method.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Claims;
using PriraTor.WebServices.Authorisation;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebServices.Identity;

/// <summary>
/// A custom local implementation of ASP.NET Identity <see cref="SignInManager"/>. Use this implementation to
/// perform external authentication (e.g. OAuth or Open Id Connect) and to establish an application cookie.
/// </summary>
public class SignInManager : ISignInManager
{
	/// <summary>
	/// Identifier used as a key within the Items dictionary of <see cref="AuthenticationProperties"/> to specify
	/// which external identity provider is being used since the authentication library does not provide
	/// a method of inspecting the handler.
	/// </summary>
	private const string LoginProviderKey = "LoginProvider";

	private readonly ILogger<SignInManager>  _logger;
	private readonly IHttpContextAccessor   _contextAccessor;
	private readonly IUserManager            _userManager;
	private readonly IAuthenticationSchemeProvider _schemes;

	/// <summary>
	/// Resolved from the accessor on each use, so every method must run inside a request; otherwise
	/// this throws.
	/// </summary>
	private HttpContext Context => _contextAccessor.HttpContext ?? throw new InvalidOperationException("Could not resolve HttpContext");

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="logger">The logger to use.</param>
	/// <param name="context_accessor">Used to access the http context</param>
	/// <param name="user_repository">Used to retrieve user information.</param>
	public SignInManager(ILogger<SignInManager> logger, IHttpContextAccessor context_accessor, IUserManager user_repository, IAuthenticationSchemeProvider scheme_provider)
	{
		_logger      = logger;
		_contextAccessor = context_accessor;
		_userManager = user_repository;
		_schemes     = scheme_provider;
	}

	/// <summary>
	/// Returns authentication properties relevant to processing external authentication.
	/// </summary>
	/// <param name="provider">Provider identifier.</param>
	/// <param name="redirect_url">Redirection URL.</param>
	/// <returns></returns>
	public AuthenticationProperties ConfigureExternalAuthenticationProperties(string provider, string redirect_url)
	{
		// The provider name travels in Items, which the handler round-trips with the challenge
		// state, so GetExternalLoginInfoAsync can read it back after the redirect.
		var properties = new AuthenticationProperties() { RedirectUri = redirect_url };

		properties.Items[LoginProviderKey] = provider;

		return properties;
	}

	/// <summary>
	/// Returns information from an external or federated sign-in operation.
	/// </summary>
	/// <returns>Information about an external authentication operation.</returns>
	/// <remarks>
	/// This method should only be called to recieve the result of a call to external authentication or federated authentication operation is invoked.
	/// This method is designed to be called when handling a challenge response on a redirect callback.
	/// </remarks>
	public async Task<ExternalLoginInfo?> GetExternalLoginInfoAsync()
	{
		// Only the external cookie is read. If it is absent or expired, the principal is null and
		// the method returns null.
		var auth = await Context.AuthenticateAsync(IdentityConstants.ExternalScheme);
		var user = auth.Principal;

		var items = auth.Properties?.Items;

		// Without the provider item, the cookie did not come from a challenge prepared by
		// ConfigureExternalAuthenticationProperties, so there is no provider to report.
		if (user == null || items == null || !items.ContainsKey(LoginProviderKey))
		{
			return null;
		}

		// This is the value of ClaimTypes.NameIdentifier, the claim carrying the provider's
		// subject id.
		var subject_claim_type    = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier";

		var provider_key = user.FindFirst(subject_claim_type)?.Value;
		var provider     = items[LoginProviderKey];

		// The provider item can still hold null, so both values are required before a result is
		// built.
		if (provider_key != null && provider != null)
		{
			return new ExternalLoginInfo
			{
				Principal = user,
				LoginProvider = provider,
				LoginProviderKey = provider_key,
				AuthenticationProperties = auth.Properties!,
				AuthenticationTokens = auth.Properties?.GetTokens()!
			};
		}

		return null;
	}

	/// <summary>
	/// Performs sign in using an external identity.
	/// </summary>
	/// <param name="user">The user to sign in</param>
	/// <param name="login_provider">The external login provider authenticating the user.</param>
	/// <returns>The result of the login attempt.</returns>
	public async Task<SignInResult> ExternalLoginSignInAsync(User user, string login_provider)
	{
		// clean up the external cookie
		await Context.SignOutAsync(IdentityConstants.ExternalScheme);

		// The provider name becomes the authentication method claim. SignOutAsync later uses it to
		// sign out of that provider's scheme as well.
		var claims = new List<Claim>
		{
			new (ClaimTypes.AuthenticationMethod, login_provider)
		};

		return await SignInWithClaimsAsync(user, claims);
	}

	/// <summary>
	/// Attempts to sign in the specified <paramref name="username" /> and <paramref name="password" /> combination
	/// as an asynchronous operation.
	/// </summary>
	/// <param name="username">The username to sign in.</param>
	/// <param name="password">The password to attempt to sign in with.</param>
	/// <returns>Task for the result of the sign in attempt.</returns>
	public async Task<SignInResult> PasswordSignInAsync(string username, string password)
	{
		// Rejected before the lookup, because a null key would make the dictionary lookup throw.
		if (string.IsNullOrEmpty(username))
		{
			_logger.LogWarning("Username is null or empty");

			return SignInResult.Fail("Username is null or empty");
		}

		var user = _userManager.FindByName(username);

		// An unknown user and a wrong password return the same message, and only the log tells
		// them apart.
		if (user is null)
		{
			_logger.LogWarning($"User {username} does not exist");

			return SignInResult.Fail("Invalid username or password");
		}

		// Ensure the password is valid.
		if (!_userManager.CheckPassword(user, password))
		{
			_logger.LogWarning($"User {username} password does not match");

			return SignInResult.Fail("Invalid username or password");
		}

		return await SignInWithClaimsAsync(user, Array.Empty<Claim>());
	}

	private async Task<SignInResult> SignInWithClaimsAsync(User user, IEnumerable<Claim> additional_claims)
	{
		// Extra claims go on the first identity, which is the only one CreateUserPrincipal
		// creates.
		var principal = CreateUserPrincipal(user);

		foreach (var claim in additional_claims)
		{
			principal.Identities.First().AddClaim(claim);
		}

		// Default properties are not marked persistent, so the cookie lasts for the browser
		// session and the ticket expires by the scheme's ExpireTimeSpan.
		await Context.SignInAsync(IdentityConstants.ApplicationScheme, principal, new AuthenticationProperties());

		return SignInResult.Success();
	}


	/// <summary>
	/// Signs the current user out of the application.
	/// </summary>
	/// <param name="redirect_url">URL to redirect to after completion.</param>
	/// <returns></returns>
	public async Task<SignOutResult> SignOutAsync(string redirect_url)
	{
		// A null redirect falls back to the application root, "~/".
		var properties = new AuthenticationProperties
		{
			RedirectUri = redirect_url ?? "~/"
		};

		var identity = Context.User.Identity;
		if (identity != null && identity.IsAuthenticated)
		{
			// Only external sign-ins carry this claim. Password sign-ins have none, so they sign
			// out of just the two cookie schemes.
			var method = Context.User.FindFirstValue(ClaimTypes.AuthenticationMethod);
			if (!string.IsNullOrEmpty(method))
			{
				// When the claim names a registered scheme such as "EIM", that scheme is signed
				// out too, so its handler can end the provider session.
				var scheme = await _schemes.GetSchemeAsync(method);
				if (scheme != null)
				{
					// Returned as an action result, so the sign-outs happen only when the caller's
					// action result executes.
					return new SignOutResult(new List<string> { IdentityConstants.ApplicationScheme, IdentityConstants.ExternalScheme, scheme.Name }, properties);
				}
			}
		}
		return new SignOutResult(new List<string> { IdentityConstants.ApplicationScheme, IdentityConstants.ExternalScheme }, properties);
	}

	private static ClaimsPrincipal CreateUserPrincipal(User user)
	{
		// Name and role claim types are set explicitly so that Identity.Name and IsInRole read the
		// claims added below.
		var identity = new ClaimsIdentity(IdentityConstants.ApplicationScheme, ClaimTypes.Name, ClaimTypes.Role);

		// A new random id is generated on every sign-in, so the same user gets a different
		// NameIdentifier each time.
		identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, Guid.NewGuid().ToString()));
		identity.AddClaim(new Claim(ClaimTypes.Name,           user.Username));
		// Through RoleNameMapper, only the Administrator or User role can appear here.
		identity.AddClaim(new Claim(ClaimTypes.Role,           RoleNameMapper.Map(user.Role)));

		var principal = new ClaimsPrincipal(identity);

		return principal;
	}
}

/// <summary>
/// Outcome of a sign-in. The factories set FailureReason only on failure. The attribute lets
/// callers read it without a null check once Succeeded is false.
/// </summary>
public sealed class SignInResult
{
	private readonly bool _succeeded;

	[MemberNotNullWhen(false, nameof(FailureReason))]
	public bool Succeeded
	{
		get => _succeeded;
	}

	public string? FailureReason { get; }

	public SignInResult(bool succeeded, string? failure_reason)
	{
		_succeeded = succeeded;
		FailureReason = failure_reason;
	}

	public static SignInResult Success() => new SignInResult(true, null);

	public static SignInResult Fail(string failure_reason) => new SignInResult(false, failure_reason);
}
