// Written for the build: the "API Key" scheme's handler that AddApiKey (ApiKeyAuthenticationHandler.cs) registers.
// A capture device sends the key it was issued (CaptureDeviceAuthenticationController, IssueCaptureToken) in the
// X-API-KEY header; the key is resolved to its device (ICaptureDevicesAuthenticationService.ForToken), and an
// active, unblocked device is signed in under its serial. A request without the header is not this scheme's.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PriraTor.WebApps.Web.Authentication.CaptureDevices;

namespace PriraTor.WebApps.Web.Authentication.ApiKey;

internal class ApiKeyAuthenticationHandler : AuthenticationHandler<ApiKeyAuthenticationOptions>
{
    public const string HeaderName = "X-API-KEY";

    private readonly ICaptureDevicesAuthenticationService _captureDevices;

    public ApiKeyAuthenticationHandler(IOptionsMonitor<ApiKeyAuthenticationOptions> options, ILoggerFactory logger,
        UrlEncoder encoder, ICaptureDevicesAuthenticationService captureDevices)
        : base(options, logger, encoder)
    {
        _captureDevices = captureDevices;
    }

    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        if (!Request.Headers.TryGetValue(HeaderName, out var values) || string.IsNullOrWhiteSpace(values.ToString()))
            return AuthenticateResult.NoResult();

        if (!Guid.TryParse(values.ToString().Trim(), out var key))
            return AuthenticateResult.Fail("Invalid API key");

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
}
