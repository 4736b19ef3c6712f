/*
 * Synchronises configuration files from named profiles on an authority server into a common data
 * directory. UpdateWorkstation reads the last update time from a timestamp file and asks the
 * server for profile updates newer than that. It collapses those updates so each destination file
 * is written once, then downloads each file over HTTP or copies it from a profile path. Each
 * destination is checked to stay inside the common data path, and an existing PriraTor.cfg is
 * backed up before it is overwritten. The timestamp advances only when at least one file was
 * retrieved, and the public flags report success, the profiles applied and whether a PriraTor.cfg
 * was retrieved.
 */
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PriraTor.Core.AuthorityServer;

public class ConfigProfileManager
{
    private const string TIMESTAMP_FILENAME = @"configupdate.timestamp";
    private const string COMMON_PROFILE_NAME = "Common";

    private static readonly char[] PATH_SEPARATORS = ['\\', '/'];
    private const string CONFIG_BACKUP_DIR = @"Backups"; // relative to common_data_path

    private readonly string _commonDataPath;
    private readonly AuthorityServerEndpointOptions _serverEndpoint;
    private readonly string _profilePath;
    private readonly ILogger _logger;
    private readonly List<string> _profiles;
    private readonly List<string> _failedProfiles = [];

    /// <summary>
    /// Profile names are trimmed. An empty list becomes just "Common", and when requested the
    /// machine name is appended unless it is already present with the same case. E.g. [" Common "]
    /// on machine PC1 with auto-add gives ["Common", "PC1"].
    /// </summary>
    public ConfigProfileManager(string common_data_path,
        AuthorityServerEndpointOptions server_endpoint, string profile_path,
        bool auto_add_machine_name, string[] profiles, ILogger logger)
    {
        _commonDataPath = common_data_path;
        _serverEndpoint = server_endpoint;
        _profilePath = profile_path;
        _logger = logger;
        _profiles = [.. profiles.Select(item => item.Trim())];
        if (_profiles.Count == 0)
            _profiles.Add(COMMON_PROFILE_NAME);
        if (auto_add_machine_name && !_profiles.Contains(System.Environment.MachineName))
            _profiles.Add(System.Environment.MachineName);
    }

    public bool UpdateSucceeded { get; private set; } = false;

    public bool NeedsReload { get; private set; } = false;

    /// <summary>
    /// The requested profiles minus those the last successful fetch reported with an error,
    /// compared case-insensitively.
    /// </summary>
    public List<string> ProfilesApplied => [.. _profiles.Except(_failedProfiles, StringComparer.InvariantCultureIgnoreCase)];

    public bool UpdateWorkstation()
    {
        var timestamp_path = Path.Combine(_commonDataPath, TIMESTAMP_FILENAME);
        var newer_than = ReadTimestampFile(timestamp_path, _logger);

        _logger.LogInformation("Config profile server URL: {base_address}", _serverEndpoint.BaseAddress);
        _logger.LogInformation("Config profile server Tenant ID: {tenant_id}", _serverEndpoint.TenantId);
        _logger.LogInformation("Config profile file path: {profile_path}", _profilePath);
        _logger.LogInformation("Profiles to retrieve: {profiles}", string.Join(", ", _profiles));
        _logger.LogInformation("Retrieve updates newer than: {newer_than}", newer_than.ToLocalTime());
        // Blocks on the async fetch through Task.Run(...).Result, so callers get a synchronous
        // result.
        var result = Task.Run(() => FetchUpdatesAsync(_profiles, newer_than)).Result;
        // Stays -1 when the fetch fails, so a failed fetch and any failed file both count as an
        // unsuccessful update; NeedsReload and the failed-profile list are refreshed only after a
        // successful fetch.
        var retrieved_count = -1;

        if (result.Success)
        {
            _failedProfiles.Clear();
            _failedProfiles.AddRange(result.FailedProfiles);
            var files_to_retrieve = MinimiseUpdateList(result.Updates);
            // A blank profile path means files are downloaded from the server; otherwise they are
            // copied from that path.
            var use_http = String.IsNullOrWhiteSpace(_profilePath);
            retrieved_count = Task.Run(() => RetrieveFilesAsync(files_to_retrieve, use_http)).Result;
            NeedsReload = retrieved_count >= 0 && IsReloadRequired(files_to_retrieve);
        }

        // Retrieving zero files still counts as success but leaves the timestamp untouched. The
        // stored time is taken after retrieval, not when the fetch was requested.
        if (retrieved_count >= 0)
        {
            _logger.LogDebug("Configuration updated successfully");

            // update the timestamp file if any updates were retrieved
            if (retrieved_count > 0)
                WriteTimestampFile(timestamp_path, DateTime.UtcNow);

            UpdateSucceeded = true;
        }
        else
        {
            _logger.LogWarning("Configuration update did not complete successfully, will retry next time");
            UpdateSucceeded = false;
        }

        return UpdateSucceeded;
    }

    /// <summary>
    /// Handles files one at a time and returns the number retrieved, or -1 if any step failed for
    /// any file. all_successful never resets, so files after the first failure are still attempted
    /// but no longer counted. E.g. three files with the second failing return -1. A failed backup
    /// of PriraTor.cfg also fails the run even if the copy itself works.
    /// </summary>
    private async Task<int> RetrieveFilesAsync(List<string> files_to_retrieve, bool use_http = false)
    {
        var all_successful = true;
        var retrieved_count = 0;

        foreach (var file in files_to_retrieve)
        {
            _logger.LogInformation($"Retrieving update '{file}'");

            // file is the source path, destination root directory is the common data directory
            var target_path = GetDestinationPath(file);
            // A rejected destination is skipped and marks the whole run as failed.
            if (!IsWithinCommonDataPath(target_path))
            {
                _logger.LogWarning($"Update '{file}' resolves outside the common data path");
                all_successful = false;
                continue;
            }

            if (ShouldBackupFile(target_path))
                all_successful &= BackupFile(target_path);

            if (DirectoryUtil.Create(Path.GetDirectoryName(target_path), _logger) != FileSystemResult.Success)
            {
                all_successful = false;
                continue;
            }

            if (use_http)
                all_successful &= await DownloadUpdatedFileAsync(file, target_path);
            else
                all_successful &= (FileSystemUtil.CopyFileOver(Path.Combine(_profilePath, file), target_path, _logger) == FileSystemResult.Success);

            if (all_successful)
                retrieved_count++;
        }

        return all_successful ? retrieved_count : -1;
    }

    private List<string> MinimiseUpdateList(List<ConfigProfileUpdate> updates)
    {
        // updates is a diff built cumulatively starting from the oldest applied update
        // in the list of requested profiles, each update consisting of changed files across
        // multiple profiles. We must add these to a dictionary as the update may contain
        // files from another profile, even though we are parsing the updates by profile order.
        // If a common profile is applied each other profile's collection of files would be 
        // cumulative including the common profile. By using dictionary add to overwrite any
        // files copied from the common profile, with any updated files from the machine/group/
        // user specified profiles.

        var files = new Dictionary<string, string>();
        foreach (var profile_update in updates)
        {
            // An update that carries an error message contributes no files and is only logged;
            // UpdateWorkstation records it as a failed profile.
            if (string.IsNullOrEmpty(profile_update.ErrorMessage))
            {
                foreach (var file_path in profile_update.Files)
                {
                    var full_dest_path = GetDestinationPath(file_path);
                    if (!IsWithinCommonDataPath(full_dest_path))
                    {
                        _logger.LogWarning($"Config profiles: '{file_path}' resolves outside the common data path and will not be copied");
                        continue;
                    }

                    // don't copy a file from one path over another
                    var dest_path = full_dest_path.ToLowerInvariant();
                    // E.g. Common\PriraTor.cfg followed by PC1\PriraTor.cfg both map to <common
                    // data path>\PriraTor.cfg under a lowercased key, and only PC1\PriraTor.cfg is
                    // kept.
                    if (files.ContainsKey(dest_path))
                        _logger.LogInformation($"Config profiles: '{files[dest_path]}' would be replaced by '{file_path}' so will not be copied");

                    // The stored value is the source path with its separators trimmed, and
                    // RetrieveFilesAsync maps it again through GetDestinationPath.
                    files[dest_path] = file_path.Trim(PATH_SEPARATORS);
                }
            }
            else
            {
                _logger.LogWarning($"Could not update '{profile_update.ProfileName}': {profile_update.ErrorMessage}");
            }
        }

        return [.. files.Values];
    }

    /// <summary>
    /// The file name is matched case-sensitively and only when the file already exists, so a
    /// PriraTor.cfg arriving for the first time is not backed up.
    /// </summary>
    private bool ShouldBackupFile(string file_path) => (Path.GetFileName(file_path) == @"PriraTor.cfg") && File.Exists(file_path);

    /// <summary>
    /// Copies the file into the Backups folder under the common data path, with a timestamp to the
    /// millisecond added to its name, and passes the path through UniqueFilePathGenerator. The
    /// result of creating the folder is ignored; only the copy's result is returned.
    /// </summary>
    private bool BackupFile(string source_path)
    {
        var file_name = Path.GetFileName(source_path);

        var destination_path = Path.Combine(_commonDataPath, CONFIG_BACKUP_DIR);
        DirectoryUtil.Create(destination_path, _logger);

        destination_path = Path.Combine(destination_path, file_name.AppendTextToFilename(DateTime.Now.ToString(@"_yyyyMMddHHmmssfff")));
        var unique_gen = new UniqueFilePathGenerator(_logger);
        destination_path = unique_gen.GenerateVersionedFilePath(destination_path, 0);

        _logger.LogInformation($@"Backing up {file_name} to {CONFIG_BACKUP_DIR}\{Path.GetFileName(destination_path)}");

        return (FileSystemUtil.CopyFileOverWithTimestamp(source_path, destination_path, _logger) == FileSystemResult.Success);
    }

    /// <summary>
    /// E.g. "\Common\sub\a.cfg" trims to "Common\sub\a.cfg", splits into "Common" and "sub\a.cfg",
    /// and yields &lt;common data path&gt;\sub\a.cfg. A path with no separator left after trimming
    /// has no second part, and the indexer throws IndexOutOfRangeException.
    /// </summary>
    private string GetDestinationPath(string file_path)
    {
        // the requested config path has the format "{profile name}\{directory after ConfigPath}"
        // discard the profile name and join the rest of the path onto the common data path
        var cleaned_path = file_path.Trim(PATH_SEPARATORS);
        return Path.Combine(_commonDataPath, cleaned_path.Split(PATH_SEPARATORS, 2)[1]);
    }

    /// <summary>
    /// Both paths are resolved to full form, with an empty one meaning the current directory. The
    /// result is rejected when the relative path climbs out through .. or is still rooted, as
    /// happens on another drive. E.g. base C:\Data and C:\Data\..\Other\x.cfg give ..\Other\x.cfg,
    /// which is rejected.
    /// </summary>
    private bool IsWithinCommonDataPath(string path)
    {
        var base_path = Path.GetFullPath(string.IsNullOrEmpty(_commonDataPath) ? "." : _commonDataPath);
        var full_path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
        var relative = Path.GetRelativePath(base_path, full_path);
        return relative != ".."
            && !relative.StartsWith(".." + Path.DirectorySeparatorChar)
            && !relative.StartsWith(".." + Path.AltDirectorySeparatorChar)
            && !Path.IsPathRooted(relative);
    }

    /// <summary>
    /// Returns Success false on an unsuccessful response or any exception, logging a warning in
    /// either case. A new client factory is built on each call.
    /// </summary>
    private async Task<ConfigProfileResult> FetchUpdatesAsync(List<string> profiles, DateTime newerThan)
    {
        var updates_request = new ConfigProfileUpdateRequest
        {
            ProfileNames = profiles,
            NewerThan = newerThan
        };

        var result = new ConfigProfileResult
        {
            Success = false
        };

        try
        {
            var factory_options = new AuthorityServerClientFactoryOptions();

            var factory = new AuthorityServerClientFactory
            (
                _serverEndpoint,
                factory_options,
                _logger
            );

            using (var client = factory.CreateConfigProfileClient())
            {
                _logger.LogInformation("Fetching config profile updates");
                var response = await client.GetUpdatesAsync(updates_request);
                if (response.Success)
                {
                    result.Updates.Clear();
                    result.Updates.AddRange(response.Value);
                    result.Success = true;
                }
                else
                {
                    _logger.LogWarning(response.ErrorMessage);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Config update failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Returns true only on a successful response; an unsuccessful response or an exception is
    /// logged as a warning and gives false.
    /// </summary>
    private async Task<bool> DownloadUpdatedFileAsync(string source_path, string target_path)
    {
        try
        {
            var factory_options = new AuthorityServerClientFactoryOptions();

            var factory = new AuthorityServerClientFactory
            (
                _serverEndpoint,
                factory_options,
                _logger
            );

            using (var client = factory.CreateConfigProfileClient())
            {
                var response = await client.DownloadFileAsync(source_path, target_path);
                if (response.Success)
                    return true;
                else
                {
                    _logger.LogWarning(response.ErrorMessage);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Download failed: " + ex.Message);
        }
        return false;
    }

    /// <summary>
    /// The file name is matched case-insensitively, so a retrieved PriraTor.cfg in any folder
    /// requires a reload.
    /// </summary>
    private bool IsReloadRequired(List<string> updates) => updates.Any(path => Path.GetFileName(path).Equals("PriraTor.cfg", StringComparison.InvariantCultureIgnoreCase));

    /// <summary>
    /// Static so that ReadLastConfigUpdate can use it without an instance. A missing file, an
    /// unparsable first line or a read error all yield DateTime.MinValue; an empty file makes First
    /// throw, which is caught the same way. Parsed ticks are read as UTC.
    /// </summary>
    private static DateTime ReadTimestampFile(string timestamp_path, ILogger logger)
    {
        // default time of Min Date "0001-01-01 00:00:00.000" results in retrieving all update records
        var last_update = DateTime.MinValue;

        if (File.Exists(timestamp_path))
        {
            try
            {
                // timestamp file contains ticks of last update time
                var ticks_str = File.ReadLines(timestamp_path, Encoding.ASCII).First();
                if (long.TryParse(ticks_str, out var ticks))
                    last_update = new DateTime(ticks, DateTimeKind.Utc);
            }
            catch (Exception ex)
            {
                logger.LogWarning("Error reading config profile timestamp file '" + timestamp_path + "'");
                logger.LogError("{ex}", ex);
            }
        }

        return last_update;
    }

    /// <summary>
    /// Overwrites the file with the ticks. Failures are only logged, so UpdateWorkstation still
    /// reports success.
    /// </summary>
    private void WriteTimestampFile(string timestamp_path, DateTime timestamp)
    {
        try
        {
            File.WriteAllText(timestamp_path, timestamp.Ticks.ToString(), Encoding.ASCII);
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Error writing config profile timestamp file '" + timestamp_path + "'");
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// A null path is treated as empty. Values within one day of DateTime.MinValue, including the
    /// default that means no recorded update, map to DateTimeOffset.MinValue; other values have UTC
    /// kind and so get a zero offset.
    /// </summary>
    public static DateTimeOffset ReadLastConfigUpdate(string common_data_path, ILogger logger)
    {
        var timestamp_path = PathUtil.Combine(common_data_path ?? string.Empty, TIMESTAMP_FILENAME);
        var date = ReadTimestampFile(timestamp_path, logger);

        return (date > DateTime.MinValue.AddDays(1))
            ? new DateTimeOffset(date)
            : DateTimeOffset.MinValue;
    }
}

/// <summary>
/// Success is set only by a successful server response. FailedProfiles is recomputed from Updates
/// on every read.
/// </summary>
internal class ConfigProfileResult
{
    public bool Success { get; set; } = false;

    public List<ConfigProfileUpdate> Updates { get; } = [];

    public IEnumerable<string> FailedProfiles => [.. Updates.Where(update => !string.IsNullOrEmpty(update.ErrorMessage)).Select(update => update.ProfileName)];
}
