/*
 * Exception for a cancelled user authorization, with a fixed message.
 */
using System;

namespace PriraTor.Connectors.MyobAccountRight.Library;

internal class AuthorizationCancelledException : Exception
{
    public AuthorizationCancelledException()
    : base( "User cancelled authorization" )
    {
    }
}
