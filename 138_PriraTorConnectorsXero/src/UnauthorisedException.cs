/*
 * Signals that the user must sign in again, which CheckUserAuthAsync reports as AccessDenied.
 */
using System;

namespace PriraTor.Connectors.Xero;

internal class UnauthorisedException : Exception
{
    public UnauthorisedException( string message )
        : base( message )
    {
    }
}
