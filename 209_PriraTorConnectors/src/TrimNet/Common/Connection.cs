/*
 * Wraps one RecordsManagerClient together with the parameters used to log on with it, a unique id
 * and the times used for expiry checks. Create builds the client and disposes the half-built
 * object if that step fails. Open must come next, to authenticate with the stored parameters.
 * IsOpen, ShouldCloseOnException and HasExpired let a caller decide whether to keep the
 * connection. Dispose disconnects and releases the client, and only the first call does anything.
 */
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.NetClient;
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices;

namespace PriraTor.Connectors.TrimNet.Common
{
    internal class Connection
    {
        private RecordsManagerClient _clientProxy;
        private bool _isDisposed = false;

        public Guid Id { get; } = Guid.NewGuid();
        public DateTime CreatedOn { get; } = DateTime.Now;
        public DateTime LastAccessedTime { get; set; } = DateTime.Now;
        /// <summary>
        /// Idle time is measured from LastAccessedTime, which callers set. For example, a last
        /// access 10 minutes ago with a 5-minute limit gives true. An idle time exactly equal to
        /// the limit gives false.
        /// </summary>
        public bool HasExpired(TimeSpan expires_after) => DateTime.Now - LastAccessedTime > expires_after;

        public ConnectionParameters ConnectionParameters { get; private set; }

        /// <summary>
        /// Both properties return the same client object: this one typed as the interface,
        /// ClientInstance as the concrete class.
        /// </summary>
        public IRecordsManagerClient ClientProxy => _clientProxy;

        public RecordsManagerClient ClientInstance => _clientProxy;

        public static Connection Create(ILogger logger, ConnectionParameters parameters)
        {
            // This method means we won't create a connection that throws an exception in the same method we create it in

            var conn = new Connection(parameters);
            // If creating the client throws, Dispose runs before the rethrow, so a partly built
            // client is released rather than leaked to the caller.
            try
            {
                conn.CreateProxy(logger);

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
                // After Dispose the field is null, so the resulting NullReferenceException is
                // caught below and reported as not open.
                return _clientProxy.IsConnected;
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
                return false;
            }
        }

        private void CreateProxy(ILogger logger)
        {
            logger.LogInformation("Creating RecordsManager client");
            _clientProxy = RecordsManagerService.CreateClient(logger);
        }

        private void CloseProxy(ILogger logger)
        {
            try
            {
                if (_clientProxy != null)
                {
                    // Disconnect errors are caught on their own, so the client is still disposed
                    // and the field cleared even when disconnecting fails.
                    try
                    {
                        if (_clientProxy.IsConnected)
                        {
                            _clientProxy.Disconnect();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The logger is null when this is called from Dispose, hence the
                        // null-conditional calls throughout.
                        logger?.LogDebug(ex, ex.ToString());
                    }

                    logger?.LogDebug("Disposing TRIM proxy");
                    _clientProxy.Dispose();
                    _clientProxy = null;
                }
            }
            catch (Exception ex)
            {
                logger?.LogDebug(ex, ex.ToString());
            }
        }

        public void Open(ILogger logger)
        {
            // Authenticate
            var options = new NetClient.ConnectionOptions
            {
                AuthenticationMethod = this.ConnectionParameters.AuthenticationMethod,
                DatabaseId = this.ConnectionParameters.DatabaseId,
                ImpersonateUser = this.ConnectionParameters.ImpersonateLogin,
                ClientId = this.ConnectionParameters.ClientId,
                ClientSecret = this.ConnectionParameters.ClientSecret,
                Password = this.ConnectionParameters.Password,
                UserName = this.ConnectionParameters.UserName,
                TrustedUser = this.ConnectionParameters.TrustedUser,
                WorkgroupServerUrl = this.ConnectionParameters.WorkgroupServerUrl
            };

            // This relies on CreateProxy having set the client, which Create does. A failed
            // connect surfaces as a plain Exception carrying the client's message.
            var (success, error_message) = _clientProxy.Connect(options);
            if (!success)
            {
                throw new Exception(error_message);
            }
        }

        public bool ShouldCloseOnException(ILogger logger, ClientErrorInfo error_info)
        {
            // Type names are compared as strings because the error arrives as ClientErrorInfo, not
            // as an exception object. Only SEHException is treated as a reason to close.
            if (error_info.TypeName == typeof(System.Runtime.InteropServices.SEHException).FullName)
            {
                logger.LogWarning($"Detected unrecoverable SEHException: ErrorCode={error_info.ErrorCode}");
                return true;
            }

            return false;
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public void Dispose()
        {
            // The flag makes every Dispose call after the first do nothing.
            if (!_isDisposed)
            {
                CloseProxy(logger: null);
                _isDisposed = true;
            }
        }
    }
}
