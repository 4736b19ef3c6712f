/*
 * Thrown when a pooled connection cannot be opened. It carries the connect status and the message
 * also passed to the base.
 */
namespace PriraTor.Connectors.DocuShare.Library;

using System;

class PooledConnectionException: Exception
{
    public ConnectStatus Status { get; }

    public string ErrorMessage { get; }

    public PooledConnectionException(ConnectStatus status, string error_message = "") : base(error_message)
    {
        Status       = status;
        ErrorMessage = error_message;
    }
}
