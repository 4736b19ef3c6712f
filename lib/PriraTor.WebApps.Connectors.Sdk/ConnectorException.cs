using System;

namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// A failure a connector reports to the web app with a message meant for the user (the Financial Edge NXT
    /// connector, 249, throws it from its lookups).
    /// </summary>
    public class ConnectorException : Exception
    {
        public ConnectorException(string message)
            : base(message)
        {
        }

        public ConnectorException(string message, Exception inner_exception)
            : base(message, inner_exception)
        {
        }
    }
}
