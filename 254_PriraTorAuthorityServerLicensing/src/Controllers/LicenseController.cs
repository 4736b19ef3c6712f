/*
 * Exposes the licensing service over HTTP under api/v1/licensing. Read endpoints report server
 * status, license files and license pools. Modify endpoints upload, update, renew and delete
 * license files, create and change pools, add and remove pool machines, and put machines on or off
 * hold. Nearly every operation is delegated to the shared LicensePoolManager, while the two pool
 * read endpoints query an ILicensingRepository injected per request. Domain objects are turned
 * into response models by two converters that also sort nested lists case-insensitively, and
 * exceptions are turned into HTTP status codes by HandleException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Licensing.Exceptions;
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.AuthorityServer.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Licensing.Controllers
{
    /// <summary>
    /// ApiController makes model-binding failures produce automatic 400 responses. Every action
    /// carries the class-level Licensing.Read permission attribute, and each write action adds its
    /// own Licensing.Modify attribute on top.
    /// </summary>
    [ApiController]
    [Route("api/v1/licensing")]
    [Permission("Licensing.Read")]
    public class LicenseController : ControllerBase
    {
        private readonly ILogger _logger;
        private readonly ILoggerFactory _loggerFactory;
        /// <summary>
        /// Manager that holds license files, pools and the on-hold list; each mutating action in
        /// this controller calls into it.
        /// </summary>
        private LicensePoolManager _licenseManager;
        private IAuditRepository _auditDB;
        /// <summary>
        /// Server identity copied into the Server section of the Status response.
        /// </summary>
        private readonly AuthorityServerInfo _serverInfo;

        /// <summary>
        /// All dependencies come from dependency injection; the logger is created from the factory
        /// with this controller's type as its category.
        /// </summary>
        public LicenseController(LicensePoolManager manager, IAuditRepository _adb,
            ILoggerFactory logger_factory, AuthorityServerInfo server_info)
        {
            _loggerFactory = logger_factory;
            _logger = logger_factory.CreateLogger<LicenseController>();
            _licenseManager = manager;
            _auditDB = _adb;
            _serverInfo = server_info;
        }

        #region Server Status Checks and Summaries

        /// <summary>
        /// Liveness probe that always returns ServerMode.OK without calling the license manager, so
        /// it answers even when licensing state cannot be read. NoStore stops clients and proxies
        /// from caching the answer.
        /// </summary>
        [HttpGet("server-check")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public ServerMode ServerCheck()
        {
            _logger.LogDebug("LicenseController: ServerCheck");
            return ServerMode.OK;
        }

        /// <summary>
        /// Takes one snapshot from a single ServerStatus call, so the files, pools and on-hold
        /// entries in the response all come from the same LicensePoolData. Settings is injected per
        /// request only to report whether config profiles are enabled.
        /// </summary>
        [HttpGet("status")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public LicensingStatus Status([FromServices] ServerSettings settings)
        {
            _logger.LogDebug("LicenseController: Status");

            LicensePoolData status = _licenseManager.ServerStatus();

            // Each list is sorted with a culture-invariant, case-insensitive comparer, e.g. files
            // named b.lic and A.lic come back as A.lic then b.lic. Pools and files go through the
            // same converters as the dedicated endpoints, so both views show identical fields.
            LicensingStatus data = new LicensingStatus
            {
                Server = new ServerInfo
                 {
                     ServerName = _serverInfo.ServerNameWithDomain,
                     ProductName = _serverInfo.ProductName,
                     ProductVersion = _serverInfo.ProductVersion,
                     TenantId = _serverInfo.TenantId,
                     ConfigProfilesEnabled = settings.UseConfigProfiles
                 },
                 LicenseFiles = status.LicenseFiles.OrderBy(file => file.FileName, StringComparer.InvariantCultureIgnoreCase).Select(ConvertLicenseFileToModel).ToList(),
                 Pools = status.Pools.OrderBy(pool => pool.Name, StringComparer.InvariantCultureIgnoreCase).Select(ConvertLicensePoolToModel).ToList(),
                 OnHold = status.OnHold.OrderBy(entry => entry.MachineName, StringComparer.InvariantCultureIgnoreCase).ToList()
            };

            return data;
        }

        #endregion

        #region License Files

        /// <summary>
        /// Returns all license files ordered by file name ignoring case. A file whose expiry date
        /// cannot be read still appears, with Expires left at its default.
        /// </summary>
        [HttpGet("license-files")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public IList<LicenseFileModel> GetLicenseFiles()
        {
            _logger.LogDebug("LicenseController: license-files");
            IEnumerable<LicenseFile> map = _licenseManager.GetLicenseFiles()
                .OrderBy<LicenseFile, string>(file => file.FileName, StringComparer.InvariantCultureIgnoreCase);
            return map.Select(ConvertLicenseFileToModel).ToList();
        }

        /// <summary>
        /// PUT on the collection calls GetLicenseFiles directly, so its response is the same list
        /// the GET endpoint returns.
        /// </summary>
        [HttpPut("license-files")]
        public IList<LicenseFileModel> RefreshLicenseFiles()
        {
            _logger.LogDebug("LicenseController: RefreshLicenseFiles");
            return GetLicenseFiles();
        }

        /// <summary>
        /// Accepts the raw request body, not a form or JSON payload, and stores it under the
        /// fileName from the route. On success the response is the whole updated, sorted file list
        /// rather than just the new file.
        /// </summary>
        [Permission("Licensing.Modify")]
        [HttpPost("license-files/Upload/{fileName}", Name = "UploadLicenseFile")]
        public async Task<IActionResult> UploadLicenseFile(string fileName)
        {
            _logger.LogDebug("LicenseController: AddLicenseFile");
            try
            {
                // AddLicenseFile takes a complete byte array, so the body is first copied
                // asynchronously into memory; an empty body gives a zero-length array.
                var memoryStream = new MemoryStream();
                await Request.Body.CopyToAsync(memoryStream);
                byte[] bytes = memoryStream.ToArray();

                _licenseManager.AddLicenseFile(fileName, bytes);
                return Ok(GetLicenseFiles());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LicenseController: File upload failed");
                // Any exception is mapped by HandleException, e.g. an ArgumentException becomes
                // 400 and an unrecognised type becomes 500.
                return HandleException(ex);
            }
        }

        // Indexed from 1
        [HttpGet("license-files/{file_index:int:min(1)}/download")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult DownloadLicenseFile(int file_index)
        {
            _logger.LogDebug("DownloadLicenseFile {0}", file_index);
            try
            {
                // The file is matched on its FileIndex property, not on its position in the list,
                // so a request for 3 finds the file whose FileIndex is 3 even when indexes have
                // gaps. The min(1) route constraint keeps 0 and negative values from reaching this
                // action.
                LicenseFile file = _licenseManager.GetLicenseFiles().ToArray().FirstOrDefault(file => file.FileIndex == file_index);
                if (file == null)
                {
                    return NotFound($"No license file with index {file_index}");
                }

                // Result returned to the client is UTF-8, so encode it the same way.
                UTF8Encoding encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: true);
                // GetBytes returns only the encoded text. The byte-order mark this encoding is set
                // to emit comes from GetPreamble, which is not called here, so the downloaded
                // bytes start directly with the text.
                byte[] identifier = encoding.GetBytes(file.Text);
                // Sending octet-stream together with a file name makes the client treat the
                // response as a download saved under the stored file name.
                return File(identifier, "application/octet-stream", file.FileName);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return HandleException(ex);
            }
        }

        /// <summary>
        /// Only fileData.Count is passed to the manager, and the route fileIndex selects the file.
        /// The body's FileName appears only in the debug log. Success returns 204 with no body.
        /// </summary>
        [Permission("Licensing.Modify")]
        [HttpPut("license-files/{fileIndex:int:min(1)}", Name = "UpdateLicenseFile")]
        public IActionResult UpdateLicenseFile(int fileIndex, [FromBody] LicenseFileModel fileData)
        {
            _logger.LogDebug("LicenseController: UpdateLicenseFile {0}, '{1}'", fileIndex, fileData.FileName);
            try
            {
                _licenseManager.UpdateLicenseFile(fileIndex, fileData.Count);
                return StatusCode(204);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LicenseController: Updating license file failed");
                return HandleException(ex);
            }
        }

        /// <summary>
        /// Asks the manager to renew the license in originalFileIndex using newFileIndex. Both
        /// indexes must be at least 1 because of the route constraints.
        /// </summary>
        [Permission("Licensing.Modify")]
        [HttpPost("license-files/{originalFileIndex:int:min(1)}/Renew/{newFileIndex:int:min(1)}",
            Name = "RenewLicenseFile")]
        public IActionResult RenewLicenseFile(int originalFileIndex, int newFileIndex)
        {
            _logger.LogDebug("LicenseController: RenewLicenseFile {0}, '{1}'", originalFileIndex, newFileIndex);
            try
            {
                // Renewing a file with itself is answered with 409 straight away, so the manager
                // is never called for that case.
                if (originalFileIndex == newFileIndex)
                {
                    _logger.LogInformation("Identical file supplied for renewal, no action required");
                    return StatusCode(409, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Conflict, "Identical file supplied for renewal, no action required"));
                }

                // A false result from the manager becomes a 500 response, while an exception
                // thrown by it goes through HandleException instead.
                if (_licenseManager.RenewLicenseFile(originalFileIndex, newFileIndex))
                {
                    return StatusCode(204);
                }
                else
                {
                    return StatusCode(500, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.InternalServerError, "Identical file supplied for renewal, no action required"));
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LicenseController: Renewing license file failed");
                return HandleException(ex);
            }
        }

        /// <summary>
        /// Returns 204 when the manager reports success and a bare 500 with no error body when it
        /// returns false. If the manager throws, HandleException chooses the status.
        /// </summary>
        [Permission("Licensing.Modify")]
        [HttpDelete("license-files/{fileIndex:int:min(1)}", Name = "DeleteLicenseFile")]
        public IActionResult DeleteLicenseFile(int fileIndex)
        {
            _logger.LogDebug("LicenseController: DeleteLicenseFile {0}", fileIndex);
            try
            {
                return _licenseManager.DeleteLicenseFile(fileIndex) ? StatusCode(204) : StatusCode(500);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LicenseController: Renewing license file failed");
                return HandleException(ex);
            }
        }

        #endregion

        #region License Pools

        /// <summary>
        /// Reads the pool from the request-scoped repository, not from the pool manager, and
        /// answers 404 with an ErrorResponse when the repository returns null. AddLicensePool
        /// builds its Location header from this route's name.
        /// </summary>
        [HttpGet("license-pools/{id:int:min(1)}", Name = "GetLicensePoolById")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult GetLicensePoolById(int id, 
            [FromServices] ILicensingRepository license_repository)
        {
            try
            {
                _logger.LogDebug("LicenseController: GetLicensePools");
                LicensePool pool = license_repository.GetLicensePool(id);
                if (pool != null)
                {
                    LicensePoolModel model = ConvertLicensePoolToModel(pool);
                    return this.Ok(model);
                }
                else
                {
                    ErrorResponse er = ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, $"Could not find license pool. PoolId={id}");
                    return this.NotFound(er);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return this.HandleException(ex);
            }            
        }

        // Retrieves all license pools
        [HttpGet("license-pools", Name = "GetLicensePools")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult GetLicensePools([FromServices] ILicensingRepository license_repository)
        {
            _logger.LogDebug("LicenseController: GetLicensePools");

            var models = license_repository.GetAllLicensePools().Select(ConvertLicensePoolToModel).ToArray();
            return Ok(models);
        }

        // Adds a new license pool
        [Permission("Licensing.Modify")]
        [HttpPost("license-pools", Name = "LicensePools")]
        public IActionResult AddLicensePool([FromBody] AddLicensePoolModel request)
        {
            try
            {
                _logger.LogDebug("LicenseController: AddLicensePool '{0}'", request.Name);

                int poolIndex = _licenseManager.AddLicensePool(request.Name, request.LicenseFileId, request.LicenseCount, request.Notes);
                // For example, a returned index of 4 gives a Location ending in license-pools/4
                // through the GetLicensePoolById route, while -1 takes the error branch.
                if (poolIndex >= 0)
                {
                    _logger.LogInformation("Added license pool '{0}'", request.Name);
                    LicensePool pool = _licenseManager.GetLicensePoolByIndex(poolIndex);
                    LicensePoolModel model = ConvertLicensePoolToModel(pool);
                    return Created(Url.Link("GetLicensePoolById", new { id = poolIndex }), model);
                }
                else
                {
                    string error = "Failed to add license pool '" + request.Name + "'";
                    _logger.LogError(error);
                    return StatusCode(409, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.InternalServerError, error));
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return this.HandleException(ex);
            }
        }

        //Deletes a license Pool
        [Permission("Licensing.Modify")]
        [HttpDelete("license-pools/{id:int:min(1)}", Name = "DeleteLicensePool")]
        public IActionResult DeleteLicensePool(int id)
        {
            _logger.LogDebug("LicenseController: DeleteLicensePool {0}", id);
            if (_licenseManager.DeleteLicensePool(id))
            {
                return StatusCode(204);
            }
            else
            {
                return NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, "The license pool supplied does not exist"));
            }
        }

        [Permission("Licensing.Modify")]
        [HttpPut("license-pools/{id:int:min(1)}", Name = "UpdateLicensePool")]
        public IActionResult UpdateLicensePool(int id, [FromBody] UpdateLicensePoolModel request)
        {
            _logger.LogDebug("LicenseController: UpdateLicensePool {0}, '{1}'", id, request.Name);
            try
            {
                _licenseManager.UpdateLicensePool(id, request.Name, request.LicenseFileId, request.LicenseCount, request.Notes);
                return Ok();
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        // Adds a machine to a license pool
        [Permission("Licensing.Modify")]
        [HttpPost("license-pools/{poolIndex:int:min(1)}/machines", Name = "AddMachineToPool")]
        public IActionResult AddMachineToPool(int poolIndex, [FromBody] Machine machine)
        {
            _logger.LogDebug("LicenseController: AddMachineToPool {0}, '{1}'", poolIndex, machine.MachineName);
            try
            {
                // The Location link uses the lower-cased machine name, so adding PC-01 links to
                // machines/pc-01, while the response body echoes the name exactly as it was sent.
                _licenseManager.AddMachineToPool(poolIndex, machine.MachineName);
                // Return the Uri for the added resource
                return Created(Url.Link("GetMachineInPool", new { poolIndex = poolIndex, machineName = machine.MachineName.ToLowerInvariant() }), new { MachineName = machine.MachineName });
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        // Removes a machine from a license pool
        [Permission("Licensing.Modify")]
        [HttpDelete("license-pools/{poolIndex:int:min(1)}/machines/{machineName}", Name = "RemoveMachineFromPool")]
        public IActionResult RemoveMachineFromPool(int poolIndex, string machineName)
        {
            _logger.LogDebug("LicenseController: RemoveMachineFromPool {0}, '{1}'", poolIndex, machineName);
            if (_licenseManager.RemoveMachineFromPool(poolIndex, machineName))
            {
                return StatusCode(204);
            }
            else
            {
                return NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, 
                    "Could not remove machine from the pool"));
            }
        }
        #endregion

        #region On Hold

        // Puts a machine on hold
        [Permission("Licensing.Modify")]
        [HttpPut("on-hold/machines/{machineName}", Name = "PutMachineOnHold")]
        public IActionResult PutMachineOnHold(string machineName, [FromBody] Machine machine)
        {
            _logger.LogDebug("LicenseController: PutMachineOnHold '{0}'", machine.MachineName);
            if (_licenseManager.PutMachineOnHold(machine.MachineName))
            {
                return StatusCode(204);
            }
            else
            {
                return NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, 
                    "Could not put machine on hold"));
            }
        }

        // Takes a machine off hold
        [Permission("Licensing.Modify")]
        [HttpDelete("on-hold/machines/{machineName}", Name = "TakeMachineOffHold")]
        public IActionResult TakeMachineOffHold(string machineName)
        {
            _logger.LogDebug("LicenseController: TakeMachineOffHold '{0}'", machineName);
            if (_licenseManager.TakeMachineOffHold(machineName))
            {
                return StatusCode(204);
            }
            else
            {
                return NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound,
                    "Could not take machine off hold"));
            }
        }
        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Copies the pool fields and sorts Clients by ComputerName and Machines by name, ignoring
        /// case. The nested License is converted only when present, so a pool with no license file
        /// gives License null.
        /// </summary>
        private LicensePoolModel ConvertLicensePoolToModel(LicensePool pool)
        {
            return new LicensePoolModel
            {
                PoolIndex = pool.PoolIndex,
                Name = pool.Name,
                Notes = pool.Notes,
                Clients = pool.Clients.OrderBy(client => client.ComputerName, StringComparer.InvariantCultureIgnoreCase).ToList(),
                Machines = pool.Machines.OrderBy(name => name, StringComparer.InvariantCultureIgnoreCase).ToList(),
                LicenseFileName = pool.LicenseFileName,
                LicenseFileIndex = pool.LicenseFileIndex,
                LicenseCount = pool.LicenseCount,
                License = pool.License == null ? null : ConvertLicenseFileToModel(pool.License)
            };
        }

        /// <summary>
        /// Fills the model from the stored file fields first, then reads the expiry separately.
        /// That way a failure in GetExpiryDate only logs a warning and leaves Expires at its
        /// default instead of failing the whole listing or status call.
        /// </summary>
        private LicenseFileModel ConvertLicenseFileToModel(LicenseFile license)
        {
            LicenseFileModel lc = new LicenseFileModel
            {
                FileIndex = license.FileIndex,
                FileName = license.FileName,
                Count = license.Count,
                CountConfirmed = license.CheckConfirmedCount(),
                IsDuplicate = license.IsDuplicate,
                IsMissing = license.FileIsMissing,
                LicenseCountWasReset = license.LicenseCountWasReset
            };
            try
            {
                lc.Expires = license.GetExpiryDate();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Get license expiry date failed. FileIndex={Index} Ex={Exception}", license.FileIndex, ex);
            }
            return lc;
        }

        /// <summary>
        /// Cases are tested in order against the runtime type, so a derived exception takes the
        /// first base that matches. For example, ArgumentNullException derives from
        /// ArgumentException and becomes 400, and ObjectDisposedException derives from
        /// InvalidOperationException and becomes 409.
        /// </summary>
        private ObjectResult HandleException(Exception exception)
        {
            switch (exception)
            {
                case ArgumentException ex:
                    return StatusCode((int)HttpStatusCode.BadRequest, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, exception.Message));
                // ConflictException and InvalidOperationException both give 409, and
                // NotFoundException gives 404.
                case ConflictException ex:
                    return StatusCode((int)HttpStatusCode.Conflict, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Conflict, exception.Message));
                case InvalidOperationException ex:
                    return StatusCode((int)HttpStatusCode.Conflict, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Conflict, exception.Message));
                case NotFoundException ex:
                    return StatusCode((int)HttpStatusCode.NotFound, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, exception.Message));
            }
            // Any other exception type falls through to 500. In every case the exception message
            // is sent to the client inside the error body.
            return StatusCode((int)HttpStatusCode.InternalServerError, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.InternalServerError, exception.Message));
        }
        #endregion
    }
}
