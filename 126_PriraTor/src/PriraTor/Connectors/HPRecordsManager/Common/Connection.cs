using System;
using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Common
{
    /// <summary>
    /// A records manager client opened for one set of connection parameters.
    /// </summary>
    internal sealed class Connection : IDisposable
    {
        private Connection(ConnectionParameters parameters, RecordsManagerClient client)
        {
            Parameters = parameters;
            ClientProxy = client;
        }

        public ConnectionParameters Parameters { get; }

        public IRecordsManagerClient ClientProxy { get; }

        /// <summary>When the connection was last handed back to the pool.</summary>
        public DateTime ReleasedAt { get; set; }

        /// <summary>
        /// Opens a client; with no database id the client is left unconnected (enough to list the databases).
        /// Throws with the client's message when the database can't be connected.
        /// </summary>
        public static Connection Create(ILogger logger, ConnectionParameters parameters)
        {
            var client = new RecordsManagerClient(logger);

            if (!string.IsNullOrEmpty(parameters.DatabaseId) && !client.Connect(parameters.DatabaseId, parameters.ImpersonateLogin, out var error_message))
            {
                client.Dispose();
                throw new InvalidOperationException(error_message);
            }

            return new Connection(parameters, client);
        }

        public void Dispose()
        {
            ((IDisposable)ClientProxy).Dispose();
        }
    }
}
