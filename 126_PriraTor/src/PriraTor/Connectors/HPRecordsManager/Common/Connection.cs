using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Common
{
    /// <summary>
    /// Wraps one RecordsManagerClient with the parameters it is opened with and tracks idle time for expiry.
    /// </summary>
    internal class Connection : IDisposable
    {
        private RecordsManagerClient _clientProxy;
        private bool _isDisposed = false;

        public Guid Id { get; } = Guid.NewGuid();
        public DateTime CreatedOn { get; } = DateTime.Now;
        public DateTime LastAccessedTime { get; set; } = DateTime.Now;

        /// <summary>Expiry is measured from LastAccessedTime, not from CreatedOn.</summary>
        public bool HasExpired(TimeSpan expires_after) => DateTime.Now - LastAccessedTime > expires_after;

        public ConnectionParameters ConnectionParameters { get; private set; }

        public IRecordsManagerClient ClientProxy => _clientProxy;

        public RecordsManagerClient ClientInstance => _clientProxy;

        /// <summary>If creating the client throws, the half-built connection is disposed before the exception is rethrown.</summary>
        public static Connection Create(ILogger logger, ConnectionParameters parameters)
        {
            var conn = new Connection(parameters);
            try
            {
                logger.LogInformation("Creating RecordsManager client");
                conn._clientProxy = new RecordsManagerClient(logger);
                return conn;
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        private Connection(ConnectionParameters parameters)
        {
            this.ConnectionParameters = parameters;
        }

        public bool IsOpen(ILogger logger)
        {
            try
            {
                return _clientProxy.IsConnected;
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>Connects the client to the database; a failed connect throws with the client's message.</summary>
        public void Open(ILogger logger)
        {
            if (!_clientProxy.Connect(ConnectionParameters.DatabaseId, ConnectionParameters.ImpersonateLogin, out var error_message))
            {
                throw new Exception(error_message);
            }
        }

        /// <summary>An SEHException in the client leaves it unusable: the connection is closed rather than pooled again.</summary>
        public bool ShouldCloseOnException(ILogger logger, ClientErrorInfo error_info)
        {
            if (error_info.TypeName == typeof(System.Runtime.InteropServices.SEHException).FullName)
            {
                logger.LogWarning($"Detected unrecoverable SEHException: ErrorCode={error_info.ErrorCode}");
                return true;
            }

            return false;
        }

        public bool IsDisposed => _isDisposed;

        public void Dispose()
        {
            if (!_isDisposed)
            {
                try
                {
                    _clientProxy?.Disconnect();
                    _clientProxy?.Dispose();
                }
                catch (Exception)
                {
                    // Closing is best effort: the client is dropped either way.
                }
                _clientProxy = null;
                _isDisposed = true;
            }
        }
    }
}
