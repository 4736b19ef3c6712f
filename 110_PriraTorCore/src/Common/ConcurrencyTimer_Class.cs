/*
 * Runs a periodic license heartbeat. After StartTimer, a thread-pool timer ticks once a minute.
 * While LicenseIsValid is true and the heartbeat interval has passed since _lastHeartbeat, it
 * renews the license through a client built from the stored endpoint. A successful renewal
 * advances both timestamps; a failed one appends a timestamped line to ErrorMessages and backdates
 * _lastHeartbeat so the next attempt comes sooner. Callers must set LicenseIsValid to true, or no
 * heartbeat is ever sent.
 */
using PriraTor.AuthorityServer;
using PriraTor.Core.AuthorityServer;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Common
{
    public class ConcurrencyTimer_Class : IDisposable
    {
        private readonly ILogger _logger;

        private System.Threading.Timer? _concurrencyTimer;
        /// <summary>
        /// The point the next heartbeat is measured from; it moves forward on success and is
        /// backdated after a failed result to schedule a retry.
        /// </summary>
        private DateTime _lastHeartbeat;
        /// <summary>
        /// Moves only on success, and MinutesSinceLastHeartbeat reads it.
        /// </summary>
        private DateTime _lastSuccessfulHeartbeat;
        private AuthorityServerEndpointOptions? _serverEndpoint;
        /// <summary>
        /// Volatile because the timer callback runs on a thread-pool thread while callers read or
        /// set these values from other threads.
        /// </summary>
        private volatile bool _licenseIsValid;
        private bool _isDisposed;

        private volatile string _errorMessages = string.Empty;
        /// <summary>
        /// Held as negative minutes so a tick can compare DateTime.Now.AddMinutes(offset) with
        /// _lastHeartbeat directly; the starting values match StartTimer's defaults.
        /// </summary>
        private int _heartbeatOffset = -9;
        private int _retryMinutesOffset = -7;

        public ConcurrencyTimer_Class(ILogger logger)
        {
            _logger = logger;
        }

        public bool StartTimer(AuthorityServerEndpointOptions server_endpoint, int minutes_between_heartbeats = 9, int minutes_before_retry = 2)
        {
            ArgumentNullException.ThrowIfNull(server_endpoint);

            _serverEndpoint = server_endpoint;

            _lastHeartbeat = DateTime.Now;
            _lastSuccessfulHeartbeat = DateTime.Now;

            _heartbeatOffset = -minutes_between_heartbeats;
            if (minutes_between_heartbeats > minutes_before_retry)
            {
                // With the defaults 9 and 2 this gives -7: a failed result sets _lastHeartbeat to
                // now minus 7 minutes, so the 9-minute check passes about 2 minutes later.
                _retryMinutesOffset = minutes_before_retry - minutes_between_heartbeats;
            }
            else
            {
                // When the retry delay is not shorter than the interval, a failure is backdated by
                // a whole interval, so the retry comes on the next tick.
                _retryMinutesOffset = -minutes_between_heartbeats;
            }

            try
            {
                // The first tick comes after 61 seconds, then one every 60 seconds, so heartbeat
                // timing has one-minute granularity.
                _concurrencyTimer = new System.Threading.Timer(ConcurrencyTimer_Timer, null, 61000, 60000);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool StopTimer()
        {
            try
            {
                _concurrencyTimer?.Dispose();
                _concurrencyTimer = null;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string ErrorMessages
        {
            get
            {
                return _errorMessages;
            }
        }

        public void ClearErrors()
        {
            _errorMessages = string.Empty;
        }

        public bool HasErrors
        {
            get
            {
                return _errorMessages.Length > 0;
            }
        }

        public bool LicenseIsValid
        {
            get
            {
                return _licenseIsValid;
            }
            set
            {
                _licenseIsValid = value;
            }
        }

        public int MinutesSinceLastHeartbeat
        {
            get
            {
                // Convert.ToInt32 rounds the elapsed minutes to the nearest whole number rather
                // than truncating them.
                return Convert.ToInt32((DateTime.Now - _lastSuccessfulHeartbeat).TotalMinutes);
            }
        }

        private void ConcurrencyTimer_Timer(object? state)
        {
            if (_licenseIsValid != true)
            {
                return;
            }

            // With the default -9, this passes once more than 9 minutes have gone by since
            // _lastHeartbeat.
            if (DateTime.Now.AddMinutes(_heartbeatOffset) > _lastHeartbeat)
            {
                _ = SendHeartbeat();
            }
        }

        private bool SendHeartbeat()
        {
            bool succeeded = false;

            try
            {
                using (ILicenseClient client = AuthorityServerUtil.CreateLicenseClient(_serverEndpoint, _logger))
                {
                    var apiResult = client.RenewLicense();
                    if (apiResult.Success == true)
                    {
                        _logger.LogDebug("License heartbeat succeeded");
                        _lastHeartbeat = DateTime.Now;
                        _lastSuccessfulHeartbeat = DateTime.Now;
                    }
                    else
                    {
                        _logger.LogWarning("License heartbeat failed");
                        // Errors build up across ticks until ClearErrors is called, and HasErrors
                        // stays true while any text remains.
                        _errorMessages = _errorMessages + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + " - Error sending concurrent license heartbeat: " + apiResult.ErrorMessage + System.Environment.NewLine;
                        _lastHeartbeat = DateTime.Now.AddMinutes(_retryMinutesOffset);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception leaves _lastHeartbeat unchanged, so the next tick, a minute later,
                // tries again.
                _errorMessages = _errorMessages + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + " - Error sending concurrent license heartbeat: " + ex.ToString() + System.Environment.NewLine;
            }

            return succeeded;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // Only the disposing path touches the timer, and any exception from disposing it
                // is swallowed.
                if (disposing)
                {
                    try
                    {
                        _concurrencyTimer?.Dispose();
                        _concurrencyTimer = null;
                    }
                    catch
                    {
                    }
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
