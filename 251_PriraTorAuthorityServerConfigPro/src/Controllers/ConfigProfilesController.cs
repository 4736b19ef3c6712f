using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.IO;
using PriraTor.AuthorityServer.Utils;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.ConfigProfiles.Controllers;

/// <summary>
/// Every action needs ConfigProfiles.Read from the class attribute, and actions that change
/// profiles also need ConfigProfiles.Modify.
/// </summary>
[ApiController]
[Route("api/v1/config")]
[Permission("ConfigProfiles.Read")]
public class ConfigProfilesController : ControllerBase
{
    private readonly ILogger _logger;
    private IConfigProfileManager _configManager;

    public ConfigProfilesController(IConfigProfileManager manager, ILogger<ConfigProfilesController> logger)
    {
        _logger = logger;
        _configManager = manager;
    }

    [HttpGet("profiles", Name = "GetProfiles")]
    [ResponseCache(NoStore = true, Location = ResponseCacheLocation.None)]
    public Dictionary<string, Dictionary<string, FileDetails>> GetProfiles()
    {
        _logger.LogDebug("ConfigProfilesController: GetProfiles");

        // ToDictionary throws ArgumentException if two profiles share a Name, so names must be
        // unique with exact, case-sensitive matching.
        return _configManager.GetProfiles().ToDictionary(p => p.Name, p => p.Files);
    }

    [Permission("ConfigProfiles.Modify")]
    [HttpPut("profiles", Name = "UpdateProfileInfo")]
    public Dictionary<string, Dictionary<string, FileDetails>> UpdateProfileData()
    {
        _logger.LogDebug("ConfigProfilesController: UpdateProfileInfo");
        // The list is rebuilt with force_update true so the reply shows changes made by this
        // request.
        _configManager.UpdateProfiles(true);
        return GetProfiles();
    }

    [HttpGet("profiles/{config_profile_name}/download")]
    [ResponseCache(NoStore = true, Location = ResponseCacheLocation.None)]
    public IActionResult DownloadConfigProfileAsZip(string config_profile_name, [FromServices] IRandomTempFilePathGenerator temp_file_path_generator)
    {
        _logger.LogDebug("DownloadConfigProfile {0}", config_profile_name);
        try
        {
            // Matching ignores case, so "Scan" and "scan" find the same profile. First throws when
            // nothing matches, and the catch below turns that into a 404.
            var config = _configManager.GetProfiles().ToList().First(c => c.Name.ToLower() == config_profile_name.ToLower());

            // download the config profile, as a zip file.

            string config_profile_zip_name = config_profile_name + ".zip";
            // The zip goes to a generated temp path so that two downloads of the same profile
            // never write to the same file.
            string config_profile_zip = temp_file_path_generator.GeneratePath();

            ZipFile.CreateFromDirectory(config.FullPath, config_profile_zip);

            // On Unix file system we can delete the file and still have access to the stream that is backing
            // the file, which means the file is automatically deleted when stream is disposed.

            var stream = new FileStream(config_profile_zip, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, FileOptions.DeleteOnClose);

            // The FileStreamResult takes ownership of the stream and disposes it after the
            // response is sent. With DeleteOnClose set, that disposal also removes the temp zip.
            return File(stream,  "application/zip", config_profile_zip_name, false);       
        }
        catch(Exception e)
        {
            // Any failure returns 404, including a zip that fails to write, and the exception text
            // goes to the client.
            return NotFound($"No conig file with name {config_profile_name}. Exception: {e.Message}");
        }
    }


    [HttpPost("updates", Name = "GetUpdates")]
    public System.Collections.Generic.IList<Contracts.Models.ConfigProfileUpdate> GetUpdates([FromBody] ConfigProfileUpdateRequest request)
    {
        _logger.LogDebug("ConfigProfilesController: GetUpdates");

        // A missing or unreadable JSON body binds to null, and then an empty list is returned
        // rather than an error.
        if (request != null)
        {
            return _configManager.FindFilesToUpdate(request.ProfileNames, request.NewerThan);
        }

        return new List<Contracts.Models.ConfigProfileUpdate>();
    }

    [HttpPost("profiles/{config_profile_name}/Report", Name = "CreateImportConfigProfileReport")]
    [DisableRequestSizeLimit]
    [Permission("ConfigProfiles.Modify")]
    public async Task<IActionResult> CreateImportConfigProfileReport(string config_profile_name)
    {
        _logger.LogDebug("ConfigProfilesController: CreateImportConfigProfileReport");

        try
        {
            // Current ASP.NET core has no way of getting the filename sent over http either via multipartreader, a post json argument, or even the http content-disposition.
            // filename header, set by the client, will still be sent but won't be processed by asp.net core.
            // so we read the stream to a temp file then decompress. There's lots of articles on how to process multipart file without intermediate storage
            // but this seems get complicated, and storage to temp file may be useful

            var temp_file = Path.GetTempFileName();

            _logger.LogInformation("Writing config profile zip to temp file '{0}'", temp_file);

            // OpenOrCreate is used because GetTempFileName has already created the empty file.
            // DeleteOnClose removes it when the using block ends, whether or not the report
            // succeeds.
            using (var file_stream = new FileStream(temp_file, mode: FileMode.OpenOrCreate, access: FileAccess.ReadWrite, share: FileShare.None, bufferSize: 4096, options: FileOptions.DeleteOnClose))
            {
                await Request.Body.CopyToAsync(file_stream);
                await file_stream.FlushAsync();
                // Rewind to the start so the manager reads the zip from its first byte and not
                // from the end of the copied data.
                file_stream.Seek(0, SeekOrigin.Begin);

                Contracts.Models.ConfigProfileImportResponse response = new();
                // The stream stays open until the manager returns, because the using block closes
                // it only after this call.
                response = _configManager.CreateImportConfigProfileReport(config_profile_name, file_stream);

                return Ok(response);
            }
        }


        catch (Exception e)
        {
            _logger.LogError(e, "Report Generation failed");

            // Every exception becomes a 400 that carries its message, so a server-side fault still
            // looks like bad input to the client.
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not create report: " + e.Message));
        }
    }

    [HttpPost("profiles/{config_profile_name}", Name = "ImportConfigProfile")]
    [DisableRequestSizeLimit]
    [Permission("ConfigProfiles.Modify")]
    public async Task<IActionResult> ImportConfigProfile(string config_profile_name)
    {
        _logger.LogDebug("ConfigProfilesController: ImportConfigProfile");
        try
        {
            // Current ASP.NET core has no way of getting the filename sent over http either via multipartreader, a post json argument, or even the http content-disposition.
            // filename header, set by the client, will still be sent but won't be processed by asp.net core.
            // so we read the stream to a temp file then decompress. There's lots of articles on how to process multipart file without intermediate storage
            // but this seems get complicated, and storage to temp file may be useful

            var temp_file = Path.GetTempFileName();

            _logger.LogInformation("Writing config profile zip to temp file '{0}'", temp_file);

            // This is the same temp-file handling as the report action, and the file is deleted
            // when the stream is closed.
            using (var file_stream = new FileStream(temp_file, mode:FileMode.OpenOrCreate, access:FileAccess.ReadWrite, share:FileShare.None, bufferSize: 4096, options: FileOptions.DeleteOnClose))
            {
                await Request.Body.CopyToAsync(file_stream);
                await file_stream.FlushAsync();
                file_stream.Seek(0, SeekOrigin.Begin);

                _configManager.ImportConfigProfile(config_profile_name, file_stream);

                // The result of UpdateProfileData is wrapped in Ok, so the client receives the
                // refreshed profile list and not the import result.
                return Ok(UpdateProfileData());
            }
        }
 
        
        catch(Exception e)
        {
            _logger.LogError(e, "ConfigProfilesController: Config Profile import failed");
            
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not import config profile: " + e.Message));
        }
    }
    [HttpPut("profiles/{config_profile_name}", Name = "EditConfigProfile")]
    [Permission("ConfigProfiles.Modify")]
    public IActionResult EditConfigProfile(string config_profile_name, [FromBody] string new_config_profile_name)
    {
        _logger.LogDebug("ConfigProfilesController: EditConfigProfile");

        try
        {
            // A null or empty string means success, and any other text is an error message that is
            // shown to the client.
            string error = _configManager.EditConfigProfile(config_profile_name, new_config_profile_name);

            if (string.IsNullOrEmpty(error))
            {
                return Ok(UpdateProfileData());
            }
            else
            {
                _logger.LogError(error);

                return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not edit config profile: " + error));
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "ConfigProfilesController: Editing Config Profile failed");

            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not edit config profile: " + e.Message));
        }
    }
    [HttpDelete("profiles/{config_profile_name}", Name = "DeleteConfigProfile")]
    [Permission("ConfigProfiles.Modify")]
    public IActionResult DeleteConfigProfile(string config_profile_name)
    {
        _logger.LogDebug("ConfigProfilesController: DeleteConfigProfile");

        try
        {
            // Like EditConfigProfile, this returns a null or empty string on success and an error
            // message otherwise.
            string error = _configManager.DeleteConfigProfile(config_profile_name);

            if (string.IsNullOrEmpty(error))
            {
                return Ok(UpdateProfileData());
            }
            else
            {
                _logger.LogError(error);

                return BadRequest(ActionResultErrorHelper.CreateErrorResponse(System.Net.HttpStatusCode.BadRequest, "Could not delete config profile: " + error));
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "ConfigProfilesController: Deleting Config Profile failed");

            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not delete config profile: " + e.Message));
        }
    }
}
