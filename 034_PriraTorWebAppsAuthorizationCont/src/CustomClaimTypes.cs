/*
 * Declares claim type URIs as compile-time constants, so callers compare or emit claims through
 * one shared name instead of repeating a literal.
 */
namespace PriraTor.WebApps.Authorization.Contracts;

public struct CustomClaimTypes
{
    public const string ServiceAccount = "http://norvetra.prirator.com.au/security/claims/serviceAccount";

    public const string CaptureDevice = "http://norvetra.prirator.com.au/security/claims/captureDevice";

    /// <summary>
    /// Account attribute claims share one path segment, separate from the security claims above.
    /// </summary>
    public const string Manager = "http://norvetra.prirator.com.au/account/claims/manager";
    public const string Description = "http://norvetra.prirator.com.au/account/claims/description";
    public const string Title = "http://norvetra.prirator.com.au/account/claims/title";
    public const string Office = "http://norvetra.prirator.com.au/account/claims/office";
    public const string Department = "http://norvetra.prirator.com.au/account/claims/department";
    public const string Company = "http://norvetra.prirator.com.au/account/claims/company";
}
