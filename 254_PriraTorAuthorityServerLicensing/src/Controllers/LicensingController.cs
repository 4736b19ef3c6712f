/*
 * Exposes POST endpoints under api/v1/licensing through which client applications claim, keep
 * alive, release and download licenses, all gated by the Claim permission and marked no-store so
 * no cache replays a license answer. Each action first turns the request body into a ClientDetails
 * through CreateClientDetails, then hands the pool work to the shared LicensePoolManager, keyed by
 * that client's ID. Grab and GetFile first ask the manager to find and renew an existing license
 * for the ID, and pass whether one was found on to the claim. Results are wrapped in WebApiResult,
 * except GetFile, which fills a LicensingGetFileResponse with its own ok flag.
 */
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.AuthorityServer.Settings.Models.Extensions;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Licensing.Controllers
{
    /// <summary>
    /// The API controller for handling license requests from client applications.
    /// </summary>
    [ApiController]
    [Route("api/v1/licensing")]
    [Permission(LicensingPermissions.Claim)]
    public class LicensingController(ServerSettings settings, LicensePoolManager manager, ILogger<LicensingController> logger, AuthorityServerInfo server_info, IAppFolders app_folders) : ControllerBase
    {
        // Local dependency injected services
        private readonly ILogger _logger = logger;
        private readonly ServerSettings _serverSettings = settings;
        private readonly LicensePoolManager _licenseManager = manager;
        private readonly AuthorityServerInfo _serverInfo = server_info;
        private readonly IAppFolders _appFolders = app_folders;

        /// <summary>
        /// Claim a license for this client application.
        /// </summary>
        /// <param name="grab_request">sent by the client license code.</param>
        /// <returns></returns>
        [HttpPost("Grab", Name = "Grab")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult<ClientDetails> GrabLicense([FromBody] LicensingGrabRequest grab_request)
        {
            _logger.LogDebug("Licensing Grab license");
            var client_details = CreateClientDetails(grab_request);
            // A non-null result means this ID already holds a license, so the grab below is
            // treated as a reconnection rather than a fresh claim.
            var is_reconnection = _licenseManager.FindAndRenewClientLicense(client_details.ID) != null;

            // The manager takes a collection of keys; the request carries one, so it is wrapped in
            // a one-element array.
            var network_keys = new[] { grab_request.NetworkKey };
            // A ref argument must be assigned before the call; false stands unless GrabLicense
            // sets it, so an untouched flag reports failure.
            var license_claimed = false;
            var result_message = _licenseManager.GrabLicense(is_reconnection, network_keys, client_details, ref license_claimed);

            if (license_claimed)
            {
                // On success the client gets back the details built from its own request;
                // result_message is only used on failure.
                return WebApiResult<ClientDetails>.Success(client_details);
            }
            return WebApiResult<ClientDetails>.Failure(result_message);
        }

        /// <summary>
        /// Let's server know that a client is still connected.
        /// </summary>
        /// <param name="heartbeat_request">sent by the client license code</param>
        /// <returns></returns>
        [HttpPost("Heartbeat", Name = "Heartbeat")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult<ClientDetails> ServerHeartbeat([FromBody] LicensingHeartbeatRequest heartbeat_request)
        {
            var client_details = CreateClientDetails(heartbeat_request);
            // The same lookup both checks and renews the license, and on success the manager's
            // stored details are returned rather than the request copy.
            var result = _licenseManager.FindAndRenewClientLicense(client_details.ID);

            if (result != null)
            {
                _logger.LogInformation("Heartbeat message successful for client {0}", client_details.ID);
                return WebApiResult<ClientDetails>.Success(result);
            }
            else
            {
                _logger.LogWarning("Heartbeat message failed for client {0}", client_details.ID);
                // Any null lookup, for whatever reason, is reported to the client with this same
                // message.
                return WebApiResult<ClientDetails>.Failure("Not connected");
            }
        }

        /// <summary>
        /// Let's the server know that a client is no longer using a license.
        /// </summary>
        /// <param name="release_request">sent by the client license code</param>
        /// <returns></returns>
        [HttpPost("Release", Name = "Release")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult ReleaseLicense([FromBody] LicensingReleaseRequest release_request)
        {
            var client_details = CreateClientDetails(release_request);
            // Unlike Grab and Heartbeat, this lookup does not renew the license before releasing
            // it.
            var client = _licenseManager.FindClientFromID(client_details.ID);

            // The && short-circuits, so DisconnectClient is never called with a null client; an
            // unknown ID and a failed disconnect give the same failure.
            if (client != null && _licenseManager.DisconnectClient(client))
            {
                _logger.LogInformation("Release license successful for client {0}", client_details.ID);
                return WebApiResult.Success();
            }
            else
            {
                _logger.LogWarning("Release license failed for client {0}", client_details.ID);
                return WebApiResult.Failure("Not connected");
            }
        }

        /// <summary>
        /// Gets the raw license file. This will also claim a license. The client will need to
        /// release the license when finished.
        /// </summary>
        /// <param name="get_file_request">sent by the client license code</param>
        /// <returns></returns>
        [HttpPost("GetFile", Name = "GetFile")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public LicensingGetFileResponse GetFile([FromBody] LicensingGetFileRequest get_file_request)
        {
            _logger.LogDebug("Licensing GetFile");
            var client_details = CreateClientDetails(get_file_request);
            var is_already_connected = _licenseManager.FindAndRenewClientLicense(client_details.ID) != null;
            // The manager returns a null key on failure, with result_message holding the reason.
            var (license_key, result_message) = _licenseManager.GetFile(client_details, is_already_connected);

            // Timestamp is set in UTC for both success and failure responses.
            var ret_val = new LicensingGetFileResponse
            {
                Timestamp = DateTime.UtcNow
            };
            if (license_key != null)
            {
                ret_val.ok = true;
                ret_val.result = license_key;
            }
            else
            {
                ret_val.ok = false;
                ret_val.ErrorMessage = result_message;
            }
            return ret_val;
        }

        /// <summary>
        /// Creates the client details based on the request.
        /// </summary>
        /// <param name="request_model">The request model.</param>
        /// <returns></returns>
        private ClientDetails CreateClientDetails(LicensingRequestModel request_model)
        {
            // Only these five request fields are copied; ID is not assigned here, so whatever
            // ClientDetails yields for it is what the callers key on.
            var ret_val = new ClientDetails
            {
                ComputerName = request_model.ComputerName,
                ConnectedSince = request_model.ConnectedSince,
                DomainName = request_model.DomainName,
                UserName = request_model.UserName,
                LastCheck = request_model.LastCheck
            };

            return ret_val;
        }

        /// <summary>
        /// Gets the server information.
        /// </summary>
        /// <returns></returns>
        private LicenseServerInfo GetServerInfo()
        {
            // Gathers server name, data and log paths, and port and scheme settings from the
            // injected services into one snapshot; WebServerScheme comes from the settings
            // extension methods.
            var ret_val = new LicenseServerInfo
            {
                ServerName = _serverInfo.ServerNameWithDomain,
                ServerDataPath = _appFolders.ServerDataPath,
                PoolDataPath = _appFolders.PoolDataPath,
                LogFile = _appFolders.LogFilePath,
                LicenseServerPort = _serverSettings.LicenseServerPort,
                WebServerScheme = _serverSettings.WebServerScheme(),
                WebServerPort = _serverSettings.WebServerPort
            };
            return ret_val;
        }
    }
}
