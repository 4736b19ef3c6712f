/*
 * Connection failure that carries a StatusCodes value, so callers can tell bad settings, wrong
 * credentials, missing privileges and an unavailable server apart.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.SharePointOnline.Client;

public class ConnectionException : Exception
{
    public ConnectionException(StatusCodes status_code, string message, Exception inner_exception = null)
        : base(message, inner_exception)
    {
        StatusCode = status_code;
    }

    public StatusCodes StatusCode { get; }
}
