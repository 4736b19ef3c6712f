/*
 * A shared context whose redirect, callback and state are null, for flows with no user sign-in.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Integrations.Authentication.OAuth2;

public partial record AcquireTokenContext
{
    public static AcquireTokenContext Empty { get; } = new AcquireTokenContext();
}
