/*
 * Reports a failed login from PooledConnection.Create, keeping the client status and the error
 * message, which also becomes the exception's Message.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    #region Using Directives

    #endregion Using Directives

    internal class PooledConnectionException : Exception
    {
        public ClientStatus Status { get; }
        public string ErrorMessage { get; }

        public PooledConnectionException(ClientStatus status, string error_message) : base(error_message)
        {
            Status = status;
            ErrorMessage = error_message;
        }
    }
}
