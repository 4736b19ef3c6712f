/*
 * Wraps an asynchronous licensing client behind synchronous methods that return an ApiResult
 * instead of throwing. Each license call (file, grab, release, heartbeat) builds a request from
 * the current machine, domain and user names, with both timestamps set to the local time. It then
 * blocks on the async call through RunTask. Server info uses a short-lived server client created
 * per call with its own timeout. The licensing client is created once in the constructor and
 * disposed with this object. Exceptions are logged and turned into error results carrying their
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.Dependencies;
using Microsoft.Extensions.Logging;


namespace PriraTor.Core.AuthorityServer;


[SingletonDependency(typeof(ILicenseClient))]
public class HttpLicenseClient : ILicenseClient, IDisposable
{
    /// <summary>
    /// Request timeout applied only to the per-call server client in GetServerInfo, not to the
    /// licensing client created in the constructor.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(100);

    private readonly AuthorityServerClientFactory _clientFactory;
    private readonly LicensingClient _client;
    private readonly ILogger _logger;

    public Uri ServerUri { get; }
    public string ApiKey { get; }
    public string TenantId { get; }


    public HttpLicenseClient(AuthorityServerClientFactory client_factory, AuthorityServerEndpointOptions options, ILogger logger)
    {
        // A missing base address fails construction here, so ServerUri is set for
        // DiscoverWebServerUrl and for the port and scheme read in GetServerInfo.
        ArgumentNullException.ThrowIfNull(options.BaseAddress, nameof(options.BaseAddress));

        _clientFactory = client_factory;
        // One licensing client is held for the object's lifetime and shared by the file, grab,
        // release and heartbeat calls; Dispose releases it.
        _client = client_factory.CreateLicensingClient();
        _logger = logger;

        ServerUri = options.BaseAddress;
        ApiKey = options.ApiKey;
        TenantId = options.TenantId;
    }


    protected TResponse RunTask<TResponse>(Func<Task<TResponse>> func)
    {
        // Starts the async work on the thread pool and blocks the caller until it completes, so
        // its continuations do not need the caller's synchronization context.
        // GetAwaiter().GetResult() rethrows the original exception rather than an
        // AggregateException, which lets the callers' typed catch blocks match it.
        return Task.Run(func).GetAwaiter().GetResult();
    }


    /// <inheritdoc />
    public ApiResult<Uri> DiscoverWebServerUrl()
    {
        // No network call is made: the configured base address is reported as the web server URL.
        return ApiResult.Ok(ServerUri);
    }


    /// <inheritdoc />
    public ApiResult<LicenseKey> GetFile()
    {
        try
        {
            var request = new LicensingGetFileRequest
            {
                ComputerName = System.Environment.MachineName,
                DomainName = System.Environment.UserDomainName,
                UserName = System.Environment.UserName,
                ConnectedSince = DateTime.Now,
                LastCheck = DateTime.Now,
            };

            // The licensing client's result is returned unchanged; only thrown exceptions are
            // translated by the catch blocks below.
            return RunTask(() => _client.GetFileAsync(request));
        }
        catch (TaskCanceledException ex)
        {
            // A cancellation with an inner exception is reported as that failure chain; one
            // without an inner exception is treated as a timeout.
            if (ex.InnerException != null)
            {
                // Example: an exception with message "A" wrapping one with message "B" yields the
                // text "A, B".
                var exception_messages = string.Join(", ", FlattenInnerExceptions(ex).Select(e => e.Message));

                _logger.LogWarning($"GetFile failed with exception '{exception_messages}'");

                return ApiResult.Error<LicenseKey>(exception_messages);
            }

            _logger.LogWarning("GetFile timed-out waiting for a response");

            return ApiResult.Error<LicenseKey>("timed-out waiting for a response");
        }
        catch (HttpRequestException ex)
        {
            var exception_messages = string.Join(", ", FlattenInnerExceptions(ex).Select(e => e.Message));

            _logger.LogWarning($"GetFile failed with exception(s) '{exception_messages}'");

            return ApiResult.Error<LicenseKey>(exception_messages);
        }
        catch (Exception ex)
        {
            // Any other exception is logged in full at error level, and only its message goes into
            // the result.
            _logger.LogError("{ex}", ex);

            return ApiResult.Error<LicenseKey>(ex.Message);
        }
    }


    /// <summary>
    /// Lazily yields the given exception and then each InnerException in turn until one is null; a
    /// null argument yields nothing.
    /// </summary>
    private static IEnumerable<Exception> FlattenInnerExceptions(Exception exception)
    {
        while (exception != null)
        {
            yield return exception;

            exception = exception.InnerException;
        }
    }


    /// <inheritdoc />
    public ApiResult<LicenseServerInfo> GetServerInfo()
    {
        try
        {
            // The server client is created per call with the request timeout set, and is disposed
            // when the call ends, even on failure.
            using (var server_client = _clientFactory.CreateServerClient(options => options.RequestTimeout = Timeout))
            {
                var response = RunTask(() => server_client.GetServerInfoAsync());

                if (response.Success)
                {
                    // Both port fields and the scheme come from the configured base address; only
                    // the server name comes from the response.
                    return ApiResult.Ok(new LicenseServerInfo
                    {
                        ServerName = response.Value.ServerName,
                        LicenseServerPort = ServerUri.Port,
                        WebServerScheme = ServerUri.Scheme,
                        WebServerPort = ServerUri.Port,
                    });
                }

                return ApiResult.Error<LicenseServerInfo>(response.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return ApiResult.Error<LicenseServerInfo>(ex.Message);
        }
    }


    /// <inheritdoc />
    public ApiResult GrabLicense(string network_key)
    {
        try
        {
            var request = new LicensingGrabRequest
            {
                ComputerName = System.Environment.MachineName,
                DomainName = System.Environment.UserDomainName,
                UserName = System.Environment.UserName,
                ConnectedSince = DateTime.Now,
                LastCheck = DateTime.Now,
                NetworkKey = network_key,
            };

            // Only success or the server's error message is passed on; any value carried by the
            // result is dropped.
            var result = RunTask(() => _client.GrabLicenseAsync(request));

            if (result.Success)
            {
                return ApiResult.Ok();
            }

            return ApiResult.Error(result.ErrorMessage);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return ApiResult.Error(ex.Message);
        }
    }


    /// <inheritdoc />
    public ApiResult ReleaseLicense()
    {
        try
        {
            var request = new LicensingReleaseRequest
            {
                ComputerName = System.Environment.MachineName,
                DomainName = System.Environment.UserDomainName,
                UserName = System.Environment.UserName,
                ConnectedSince = DateTime.Now,
                LastCheck = DateTime.Now,
            };

            // Unlike grab and renew, release passes the client's result through unchanged.
            return RunTask(() => _client.ReleaseLicenseAsync(request));
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return ApiResult.Error(ex.Message);
        }
    }


    /// <inheritdoc />
    public ApiResult RenewLicense()
    {
        try
        {
            // Renewal is sent as a heartbeat carrying the same identity fields as the other
            // license requests.
            var request = new LicensingHeartbeatRequest
            {
                ComputerName = System.Environment.MachineName,
                DomainName = System.Environment.UserDomainName,
                UserName = System.Environment.UserName,
                ConnectedSince = DateTime.Now,
                LastCheck = DateTime.Now,
            };

            var response = RunTask(() => _client.HeartbeatAsync(request));

            if (response.Success)
            {
                return ApiResult.Ok();
            }

            return ApiResult.Error(response.ErrorMessage);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return ApiResult.Error(ex.Message);
        }
    }


    #region IDisposable members

    public bool IsDisposed
    {
        get;
        private set;
    }


    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls dispose the licensing client only once.
        if (!IsDisposed)
        {
            // Managed resources are released only on explicit disposal; when called with false,
            // just the flag is set.
            if (disposing)
            {
                _client.Dispose();
            }

            IsDisposed = true;
        }
    }


    public void Dispose()
    {
        Dispose(true);
    }


    #endregion
}
