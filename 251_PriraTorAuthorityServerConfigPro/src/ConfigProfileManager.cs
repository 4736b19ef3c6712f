/*
 * Keeps an in-memory catalogue of config profiles, one per subdirectory of the configured root,
 * and answers client sync, import, rename and delete requests against it. UpdateProfiles crawls
 * the root at most once per refresh interval unless forced, and CheckProfileDirectory rebuilds
 * each profile's file table with a mark-and-sweep pass. The constructor runs the first crawl.
 * FindFilesToUpdate refreshes the catalogue and then reports files changed since a client's time,
 * while rename and delete refresh it after touching disk. Import extracts a zip into a temp
 * directory, reports on it, and then copies it under the root.
 */
using System.Diagnostics;
using System.IO.Compression;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.IO;
using PriraTor.AuthorityServer.Utils;

namespace PriraTor.AuthorityServer.ConfigProfiles
{
    internal class ConfigProfileManager : IConfigProfileManager
    {
        private readonly ILogger _logger;
        private readonly IRandomTempFilePathGenerator _tempFilePathGenerator;

        private const string WORKSTATION_LICENSE_FILE = "PriraTor.lic";
        private const string PRIRATOR_CONFIG_FILE = "PriraTor.cfg";

        /// <summary>
        /// Holds the UTC time of the last crawl that finished without an exception. MinValue makes
        /// the first call crawl.
        /// </summary>
        private DateTime _lastUpdateTime;
        private int _refreshIntervalSeconds;
        private ConfigProfileExclusions _exclusions;

        /// <summary>
        /// Keyed by directory name with a case-insensitive comparer, so 'ProfA' and 'profa' reach
        /// the same entry.
        /// </summary>
        public Dictionary<string, ConfigProfile> Profiles { get; }

        public string ProfileRoot { get; }

        public ConfigProfileManager(ILogger<ConfigProfileManager> logger, ConfigProfilesModuleOptions options, IRandomTempFilePathGenerator temp_file_path_generator)
        {
            _logger = logger;
            _tempFilePathGenerator = temp_file_path_generator;
            
            ProfileRoot = options.RootDirectory;

            Profiles = new (StringComparer.InvariantCultureIgnoreCase);

            _exclusions = new ConfigProfileExclusions();

            _lastUpdateTime = DateTime.MinValue;
            _refreshIntervalSeconds = options.RefreshIntervalSeconds;

            // Crawls immediately so the catalogue is filled before the first request. The MinValue
            // start time makes the interval check pass.
            UpdateProfiles();
        }

        public IList<IConfigProfileSummary> GetProfiles()
        {
            // Returns a snapshot array, so later crawls that add or remove profiles don't change a
            // list a caller already holds.
            return Profiles.Values.ToArray();
        }

        public IList<ConfigProfileUpdate> FindFilesToUpdate(List<string> profileNames, DateTime newerThan)
        {
            var result = new List<ConfigProfileUpdate>();

            _logger.LogDebug("FindFilesToUpdate: profiles [ {0} ], newer than {1}", string.Join(", ", profileNames), newerThan);

            // This call is throttled by the refresh interval, so files changed within the last
            // interval may not be seen yet.
            UpdateProfiles();

            // Builds one result per requested name, in request order. Duplicate names give
            // duplicate entries, and unknown names get an error message with no files.
            foreach (var profile_name in profileNames)
            {
                var ret_val = new ConfigProfileUpdate
                {
                    ProfileName = profile_name,
                    Files = new List<string>(),
                    ErrorMessage = ""
                };

                if (Profiles.ContainsKey(profile_name))
                {
                    ConfigProfile cp = Profiles[profile_name];

                    //we have to check whether there is anything in the config profile anyway, because if a deleted file was the
                    // only one to update, when we return nothing (empty Files array) that new delete will never be detected
                    if (cp.NewestFileTime > newerThan)
                    {
                        foreach (var fd in cp.Files.Values)
                        {
                            // Example: with newerThan at 10:00, a file changed at 10:05 is sent
                            // and one changed at 09:59 isn't. Paths go out formatted for Windows
                            // clients.
                            if (fd.FileModTime > newerThan)
                            {
                                ret_val.Files.Add(FormatFilePathForWindowsClient(fd.FilePath));
                            }
                        }
                    }
                    
                    // Always include root-level license files that exist in this profile, regardless
                    // of whether this is a first-time client sync (newerThan == DateTime.MinValue).
                    foreach (var fd in cp.Files.Values.Where(f => string.Equals(f.FileName, WORKSTATION_LICENSE_FILE, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // FilePath starts with the profile name, so exactly two segments, e.g.
                        // profA/PriraTor.lic, means the license sits at the profile root; deeper
                        // copies are ignored. The Contains check stops a license the time filter
                        // already added from appearing twice.
                        var split = fd.FilePath.Split(Path.DirectorySeparatorChar);
                        if (split.Length == 2 && !ret_val.Files.Contains(FormatFilePathForWindowsClient(fd.FilePath)))
                            ret_val.Files.Add(FormatFilePathForWindowsClient(fd.FilePath));
                    }
                }
                else
                {
                    ret_val.ErrorMessage = "Config profile '" + profile_name + "' does not exist on the server";
                }

                result.Add(ret_val);
            }

            return result;
        }

        private static string FormatFilePathForWindowsClient(string path)
        {
            // Stored paths use the server's separator. On other systems it is swapped for a
            // backslash, e.g. profA/etc/a.txt becomes profA\etc\a.txt.
            return OperatingSystem.IsWindows()
                ? path
                : path.Replace(Path.DirectorySeparatorChar, '\\');
        }

        /// <summary>
        /// Extracts the uploaded zip to a temp directory and returns a summary report for user review.
        /// The caller is responsible for calling ImportConfigProfile to commit the files to the live
        /// profile directory, or implementing a corresponding cancel/cleanup flow.
        /// </summary>
        public ConfigProfileImportResponse CreateImportConfigProfileReport(string config_profile_name, Stream zip_stream, bool delete_temp_dir = true)
        {
            // The generator only supplies a path; the directory is created here before extraction.
            string tempDir = _tempFilePathGenerator.GeneratePath();

            DirectoryInfo dirInfo = new DirectoryInfo(tempDir);
            Directory.CreateDirectory(tempDir);

            try
            {
                // If extraction or scanning throws, the finally block still removes the temp
                // directory when delete_temp_dir is true, and the exception reaches the caller.
                ZipUtil.ExtractToDirectory(zip_stream, tempDir);

                // The search covers all levels, so HasPriraTorConfig is true even when
                // PriraTor.cfg sits in a nested folder of the zip.
                var beltafenFileInfo = FindPriraTorConfigFileInDirInfo(dirInfo);
                var cfgDirInfo = beltafenFileInfo?.Directory;

                // Counts are recursive over everything extracted, with no exclusions applied. For
                // example, a zip holding etc/a.txt and etc/b.txt reports 1 folder and 2 files.
                int folderCount = Directory.GetDirectories(dirInfo.FullName, "*", SearchOption.AllDirectories).Length;
                int fileCount = Directory.GetFiles(dirInfo.FullName, "*", SearchOption.AllDirectories).Length;

                var result = new ConfigProfileImportResponse()
                {
                    RootDir = dirInfo.FullName,
                    ConfigProfileDir = ProfileRoot,
                    Name = config_profile_name,
                    HasPriraTorConfig = beltafenFileInfo != null,
                    NumberOfFolders = folderCount,
                    NumberOfFiles = fileCount,
                    CompletedImport = false,
                    TempDirectoryPath = dirInfo.FullName
                };

                // Compares lower-cased names against the in-memory catalogue, which reflects the
                // last crawl rather than the disk at this moment.
                var existing = Profiles.FirstOrDefault(e => e.Key.ToLower() == config_profile_name.ToLower());
                if (existing.Key != null)
                {
                    result.AlreadyExists = true;
                }

                return result;
            }
            finally
            {
                // With the default true, the returned RootDir and TempDirectoryPath name a
                // directory that has already been deleted. ImportConfigProfile passes false so it
                // can copy from it.
                if (delete_temp_dir)
                    DirectoryUtil.SafeDelete(dirInfo);
            }
        }

        /// <summary>
        /// Commits a previously extracted config profile into the live profile directory.
        /// Call CreateImportConfigProfileReport first to get the temp directory path,
        /// optionally show the user the report, then call this to complete the import.
        /// </summary>
        public ConfigProfileImportResponse ImportConfigProfile(string config_profile_name, Stream zip_stream)
        {
            // The zip stream is read here and the temp directory is kept for the copy below.
            var report = CreateImportConfigProfileReport(config_profile_name, zip_stream, false);

            var tempDirInfo = new DirectoryInfo(report.RootDir);
            var destDirInfo = new DirectoryInfo(Path.Combine(ProfileRoot, config_profile_name));

            if (!report.AlreadyExists)
            {
                FileAndFolderHelper.CopyAll(tempDirInfo, destDirInfo);
            }
            else
            {
                // An existing profile is replaced rather than merged. Its directory is deleted
                // first so files absent from the zip don't survive, then the temp copy is removed.
                if (Directory.Exists(destDirInfo.FullName))
                    DirectoryUtil.SafeDelete(destDirInfo);

                FileAndFolderHelper.CopyAll(tempDirInfo, destDirInfo);

                DirectoryUtil.SafeDelete(new DirectoryInfo(report.TempDirectoryPath));
            }

            // The catalogue isn't refreshed here; the imported profile appears once a later
            // UpdateProfiles call crawls the root.
            report.CompletedImport = true;
            return report;
        }

        /// <summary>
        /// Renames a profile by moving its directory. Returns an empty string on success, or a
        /// message when the source is unknown or the target directory already exists. Exceptions
        /// from the move propagate after the finally block runs.
        /// </summary>
        public string EditConfigProfile(string config_profile_name, string new_config_profile_name)
        {
            try
            {
                // Find existing
                if (!Profiles.TryGetValue(config_profile_name, out var config_profile))
                    return config_profile_name + " does not exist";

                string dest_dir = Path.Combine(ProfileRoot, new_config_profile_name);
                if(Directory.Exists(dest_dir))
                    return new_config_profile_name + " is already in use";


                _logger.LogInformation($"Renaming config profile '{config_profile.Name}' to '{new_config_profile_name}'");

                var dirInfo = new DirectoryInfo(config_profile.FullPath);
                dirInfo.MoveTo(dest_dir);

                // Success
                return "";
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, but without force,
                // so the catalogue changes only once the refresh interval has passed.
                UpdateProfiles();
            }
        }

        /// <summary>
        /// Deletes the config profile and all associated files
        /// </summary>
        /// <param name="config_profile_name"></param>
        /// <returns>Null if success, otherwise an error message</returns>
        public string DeleteConfigProfile(string config_profile_name)
        {
            try
            {
                // Find existing
                if (!Profiles.TryGetValue(config_profile_name, out var config_profile))
                    return config_profile_name + " does not exist";

                // Removes the whole profile directory. A later crawl prunes the entry because its
                // FullPath no longer exists.
                DirectoryUtil.SafeDelete(new DirectoryInfo(config_profile.FullPath));
                
                // Success
                return null;
            }
            finally
            {
                UpdateProfiles();
            }
        }

        /// <summary>
        /// Returns the first path the recursive search yields, or null when no PriraTor.cfg exists
        /// at any depth.
        /// </summary>
        private FileInfo FindPriraTorConfigFileInDirInfo(DirectoryInfo dir_info)
        {
            var tmp = Directory.GetFiles(dir_info.FullName, PRIRATOR_CONFIG_FILE, SearchOption.AllDirectories).FirstOrDefault();
            if(tmp == null)
                return null;

            return new FileInfo(tmp);
        }
        
        /// <summary>
        /// Returns false when the root directory is missing. Errors during the crawl are logged and
        /// leave _lastUpdateTime unchanged, so the next call tries again.
        /// </summary>
        public bool UpdateProfiles(bool force_update = false)
        {
            bool result = true;

            if (Directory.Exists(ProfileRoot))
            {
                // Example: with a 60 s interval and a crawl at 12:00:00, calls before 12:01:00 are
                // skipped unless force_update is set.
                if ( _lastUpdateTime.AddSeconds(_refreshIntervalSeconds) < DateTime.UtcNow | force_update ) // Only update the profiles after the threshold has passed or if it is forced.
                {
                    var sw = new Stopwatch();
                    sw.Start();

                    try
                    {
                        // Remove first, it's faster and less data copy when inserting
                        foreach (var profile in Profiles.Values.ToList())
                        {
                            // The loop iterates a copied list, since removing from Profiles during
                            // enumeration of the dictionary itself would throw.
                            if (!Directory.Exists(profile.FullPath))
                            {
                                // Deleted directory
                                _logger.LogInformation("Profile directory '{0}' has been deleted, pruning it from the list", profile.FullPath);
                                Profiles.Remove(profile.Name);
                            }
                        }
                        
                        foreach (var folder in Directory.EnumerateDirectories(ProfileRoot))
                        {
                            var name = Path.GetFileName(folder);
                            // Existing entries are kept so their file tables and NewestFileTime
                            // are refreshed in place rather than rebuilt.
                            if (!Profiles.TryGetValue(name, out var profile))
                            {
                                // Ticks 0 in UTC is the earliest representable time, so any real
                                // file makes NewestFileTime advance.
                                profile = new ConfigProfile()
                                {
                                    Name = name,
                                    FullPath = folder,
                                    NewestFileTime = new DateTime(0, DateTimeKind.Utc)
                                };

                                Profiles[name] = profile;
                            }

                            result &= CheckProfileDirectory(profile);
                        }

                        // The timestamp moves only after a complete crawl; an exception jumps past
                        // it to the catch blocks.
                        if (result)
                        {
                            _lastUpdateTime = DateTime.UtcNow;
                        }
                    }
                    catch (ArgumentNullException ex)
                    {
                        _logger.LogError(ex, "ConfigProfileManager: profile root directory is invalid '{0}'", ProfileRoot);
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        _logger.LogError(ex, "ConfigProfileManager: profile root directory not found '{0}'", ProfileRoot);
                    }
                    catch (PathTooLongException ex)
                    {
                        _logger.LogError(ex, "ConfigProfileManager: path too long '{0}'", ProfileRoot);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        _logger.LogError(ex, "ConfigProfileManager: no access to '{0}'", ProfileRoot);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "ConfigProfileManager: error reading '{0}'", ProfileRoot);
                    }

                    sw.Stop();
                    _logger.LogDebug("Completed profile folder crawl in {0} ms", sw.ElapsedMilliseconds);
                }
                else
                {
                    _logger.LogDebug("Skipping profile update because we are within the threshold time.");
                }

            }
            else
            {
                _logger.LogError("Profile root directory does not exist: '{0}'", ProfileRoot);
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// Rebuilds one profile's file table from disk. It clears every StillExists flag, re-flags
        /// and refreshes each allowed file found, then drops entries left unflagged. NewestFileTime
        /// is only raised, never lowered, so deleting a file leaves it where it was.
        /// </summary>
        private bool CheckProfileDirectory(ConfigProfile config_profile)
        {
            _logger.LogDebug("Checking profile {0}", config_profile.Name);

            bool result = true;
            
            // First reset all files, any that are still not flagged afterwards are no longer in the directory
            foreach (var tmp in config_profile.Files.Values)
            {
                tmp.StillExists = false;
            }

            // Update files
            foreach (var file_path in Directory.EnumerateFiles(config_profile.FullPath, "*.*", SearchOption.AllDirectories))
            {
                try
                {
                    // Assumes ProfileRoot has no trailing separator. Example: root /data/profiles
                    // and file /data/profiles/profA/etc/f.txt give path profA/etc/f.txt and inside
                    // path etc/f.txt.
                    string path = file_path.Substring(ProfileRoot.Length + 1); // We start from the root profile dir ( e.g. profile_A/etc/file.txt )
                    string file_path_inside_profile = path.Substring(config_profile.Name.Length + 1); // This is stored in the server, removes config profile name

                    // Exclusions are tested on the path inside the profile, so ^Logs matches a
                    // Logs folder at the profile root. Hidden files are skipped too, and a
                    // previously tracked file that is now excluded is dropped in the sweep below.
                    if (_exclusions.IsPathAllowed(file_path_inside_profile) && (File.GetAttributes(file_path) & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        _logger.LogDebug("Found '{0}'", path);

                        // Files is keyed case-insensitively by the path that includes the profile
                        // name.
                        if (!config_profile.Files.TryGetValue(path, out var value)) // Find old value
                        {
                            value = new FileDetails();
                            config_profile.Files[path] = value;
                        }

                        var file = new FileInfo(file_path);

                        value.FilePath = path; // "config profile name" + @"\" + @"File path"
                        value.FileName = file.Name;
                        value.FileModTime = NewestFileTime(file);
                        value.FileSize = file.Length;
                        value.StillExists = true;

                        if (value.FileModTime > config_profile.NewestFileTime)
                        {
                            config_profile.NewestFileTime = value.FileModTime;
                        }
                    }
                    else
                    {
                        _logger.LogDebug("Excluded '{0}'", path);
                    }

                }
                catch (UnauthorizedAccessException ex)
                {
                    // A file that fails here keeps StillExists false, so an entry tracked before
                    // is removed in the sweep.
                    _logger.LogError(ex, "CheckProfileDirectory: No access to '{0}'", file_path);
                }
                catch (PathTooLongException ex)
                {
                    _logger.LogError(ex, "CheckProfileDirectory: Path too long '{0}'", file_path);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "CheckProfileDirectory: Error reading file '{0}'", file_path);
                }
            }


            // Finally remove old files
            foreach (var old_file in config_profile.Files.ToList())
            {
                // The ToList copy lets entries be removed from Files during this loop.
                if (!old_file.Value.StillExists)
                {
                    _logger.LogInformation("File '{0}' has been deleted, no longer tracking", old_file.Key);
                    config_profile.Files.Remove(old_file.Key);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the later of creation and last-write time. For example, a file created at 12:00
        /// with a write time of 08:00 counts as 12:00, so files copied in with old write times
        /// still look new.
        /// </summary>
        private DateTime NewestFileTime(FileInfo file)
        {
            // Kind of weird to use creation time, but actually it seems to be quite useful when you consider
            // what we use this for, finding the newly created files since last update
            return (file.CreationTimeUtc >= file.LastWriteTimeUtc) ? file.CreationTimeUtc : file.LastWriteTimeUtc;
        }
    }
}
