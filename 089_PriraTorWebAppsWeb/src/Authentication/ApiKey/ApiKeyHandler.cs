// Written for the build: the "API Key" scheme's handler that AddApiKey (ApiKeyAuthenticationHandler.cs) registers.
// A capture device sends the key it was issued (CaptureDeviceAuthenticationController, IssueCaptureToken) in the
// X-API-KEY header; the key is resolved to its device (ICaptureDevicesAuthenticationService.ForToken), and an
// active, unblocked device is signed in under its serial. Any other X-API-KEY value is looked up among the temporary
// admin access keys (AdministrationTempAdminKeysController, 019's AdminAccessKeys): on an endpoint whose action carries
// NorvetraAccessKeyPermission (elsewhere the key gives no result, as if absent), an active key not past its expiry
// signs in an AdminAccessKey identity in the AdministratorServiceKey role, with the key's EntityName and EntityId
// claims that the "AdminAccessKey" policy (AdminServiceKeyRequirementHandler) matches. A user's application key
// (created on the account API, api/account/applications, and kept by IKeyManagerService) comes as
// "Authorization: Key <key>" (081's and 212's clients, the Outlook add-in): an enabled key signs in its user as an API
// identity (NorvetraAuthenticationTypes.API), which the authentication service maps to the user's principal as it does
// a forms sign-in.
// A request with neither header is not this scheme's, nor is its challenge (the cookie's sign-in redirect stays).
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PriraTor.WebApps.Account.Keys;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Authorization.Contracts;
using PriraTor.WebApps.Web.Authentication.CaptureDevices;
using IAuthenticationService = PriraTor.WebApps.Authentication.IAuthenticationService;

namespace PriraTor.WebApps.Web.Authentication.ApiKey;

internal class ApiKeyAuthenticationHandler : AuthenticationHandler<ApiKeyAuthenticationOptions>
{
    public const string HeaderName = "X-API-KEY";
    public const string AuthorizationScheme = "Key";

    private readonly ICaptureDevicesAuthenticationService _captureDevices;
    private readonly IKeyManagerService _keys;
    private readonly IAuthenticationService _authentication;
    private readonly StorageContext _storage;

    public ApiKeyAuthenticationHandler(IOptionsMonitor<ApiKeyAuthenticationOptions> options, ILoggerFactory logger,
        UrlEncoder encoder, ICaptureDevicesAuthenticationService captureDevices, IKeyManagerService keys, IAuthenticationService authentication,
        StorageContext storage)
        : base(options, logger, encoder)
    {
        _captureDevices = captureDevices;
        _keys = keys;
        _authentication = authentication;
        _storage = storage;
    }

    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        if (System.Net.Http.Headers.AuthenticationHeaderValue.TryParse(Request.Headers.Authorization.ToString(), out var authorization)
            && string.Equals(authorization.Scheme, AuthorizationScheme, StringComparison.OrdinalIgnoreCase))
            return await applicationKey(authorization.Parameter);

        if (!Request.Headers.TryGetValue(HeaderName, out var values) || string.IsNullOrWhiteSpace(values.ToString()))
            return AuthenticateResult.NoResult();

        if (!Guid.TryParse(values.ToString().Trim(), out var key))
            return await adminAccessKey(values.ToString().Trim());

        var device = await _captureDevices.ForToken(key);
        if (device is null || device.Blocked || device.Inactive)
            return AuthenticateResult.Fail("Invalid API key");

        var identity = new ClaimsIdentity(new[]
        {
            new Claim(ClaimTypes.NameIdentifier, device.Serial),
            new Claim(ClaimTypes.Name, device.Serial)
        }, Options.AuthenticationType);
        return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name));
    }

    protected override Task HandleChallengeAsync(AuthenticationProperties properties) =>
        Request.Headers.ContainsKey(HeaderName) || Request.Headers.Authorization.ToString().StartsWith(AuthorizationScheme + " ", StringComparison.OrdinalIgnoreCase)
            ? base.HandleChallengeAsync(properties) : Task.CompletedTask;

    private async Task<AuthenticateResult> adminAccessKey(string value)
    {
        if (Context.GetEndpoint()?.Metadata.OfType<ControllerActionDescriptor>().FirstOrDefault()?.MethodInfo
                .GetCustomAttributes(typeof(NorvetraAccessKeyPermission), false).Any() != true)
            return AuthenticateResult.NoResult();
        var key = await _storage.AdminAccessKeys.AsNoTracking().FirstOrDefaultAsync(y => y.AccessKey == value);
        if (key is null || !key.IsActive || key.ExpiresAt <= DateTimeOffset.Now)
            return AuthenticateResult.Fail("Invalid API key");

        var identity = new ClaimsIdentity(new[]
        {
            new Claim(ClaimTypes.Name, key.CreatedByUserDisplayName ?? key.EntityDisplayName ?? ""),
            new Claim(ClaimTypes.Role, NorvetraRoles.AdministratorServiceKey),
            new Claim("EntityName", key.EntityName ?? ""),
            new Claim("EntityId", key.EntityId ?? "")
        }, NorvetraAuthenticationTypes.AdminAccessKey);
        return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name));
    }

    private async Task<AuthenticateResult> applicationKey(string? value)
    {
        var key = _keys.GetApplicationKey(value?.Trim() ?? "");
        if (key is null || !key.Enabled)
            return AuthenticateResult.Fail("Invalid application key");

        var identity = new ClaimsIdentity(new[]
        {
            new Claim(ClaimTypes.NameIdentifier, key.User),
            new Claim(ClaimTypes.Name, key.User)
        }, NorvetraAuthenticationTypes.API);
        ClaimsPrincipal? user;
        try
        {
            user = await _authentication.MapAuthenticatedUser(new ClaimsPrincipal(identity));
        }
        catch (System.Security.SecurityException e)
        {
            return AuthenticateResult.Fail(e);
        }
        return user is null ? AuthenticateResult.Fail("Invalid application key") : AuthenticateResult.Success(new AuthenticationTicket(user, Scheme.Name));
    }
}
