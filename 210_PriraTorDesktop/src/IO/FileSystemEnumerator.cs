/*
 * Counts the files a job would import from a folder, using the job's accept pattern, a folder
 * depth limit and an optional rule that skips files directly in the folder. The static helpers
 * build an enumerator from a JobConfiguration and then count. The constructor creates the root
 * folder if needed. FolderDepthIsOK compares each file's separator count with the root's.
 */
using PriraTor.Core.IO;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;

namespace PriraTor.Desktop.IO
{
    internal class FileSystemEnumerator
    {
        private readonly string _path;
        private readonly DirectoryInfo _pathInfo;

        /// <summary>
        /// Segment count of the root with trailing separators trimmed: C:\In\ becomes C:\In, which
        /// splits into C: and In, giving 2.
        /// </summary>
        private readonly int _initialFolderDepth;

        public string FilesToAccept { get; set; }
        public string FilesToIgnore { get; set; }
        public string FilesToDelete { get; set; }
        public int FolderSearchDepth { get; set; }
        public bool DeleteEmptySubfolders { get; set; }
        public bool IgnoreTopLevelFiles { get; set; }

        private readonly ILogger _logger;

        public FileSystemEnumerator(string path, ILogger logger)
        {
            _path = path;
            _logger = logger;
            FilesToAccept = string.Empty;
            FilesToIgnore = string.Empty;
            FilesToDelete = string.Empty;
            _initialFolderDepth = path.TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar).Count();

            try
            {
                // CreateDirectory creates the root when it is absent and returns its
                // DirectoryInfo; each failure is logged and rethrown, so no enumerator exists
                // without a root.
                _pathInfo = Directory.CreateDirectory(path);
            }
            catch (DirectoryNotFoundException) 
            {
                _logger.LogWarning("Directory not found: '" + _path + "'");
                throw;
            }
            catch (IOException iexc)
            {
                _logger.LogWarning("Could not access path not found: '" + _path + "' - " + iexc.Message);
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                throw;
            }
        }

        /// <summary>
        /// Constructor exceptions propagate, but exceptions while copying job settings are only
        /// logged, and the enumerator is returned with the settings assigned so far.
        /// </summary>
        internal static FileSystemEnumerator CreateFileSystemEnumeratorFromJob(JobConfiguration job, string path, ILogger logger)
        {
            var fileSystemEnumerator = new FileSystemEnumerator(path, logger);
            try
            {
                fileSystemEnumerator.FilesToAccept = job.FilesToImport ?? string.Empty;
                fileSystemEnumerator.FilesToIgnore = job.FilesToSkip();
                fileSystemEnumerator.FilesToDelete = job.FilesToDelete ?? string.Empty;
                fileSystemEnumerator.FolderSearchDepth = job.MaximumFolderImportDepth;
                fileSystemEnumerator.DeleteEmptySubfolders = job.RemoveEmptySubDirectories;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return fileSystemEnumerator;
        }

        /// <summary>
        /// Returns false, leaving import_count at 0, when building or counting throws. Top-level
        /// files are skipped only when subfolders are searched and the job prompts for the next
        /// subfolder.
        /// </summary>
        internal static bool CountFilesToProcess(JobConfiguration job, string current_input_folder, out int import_count, ILogger logger)
        {
            import_count = 0;

            try
            {
                var file_system_enumerator = CreateFileSystemEnumeratorFromJob(job, current_input_folder, logger);
                file_system_enumerator.IgnoreTopLevelFiles = file_system_enumerator.FolderSearchDepth != 0 && job.PromptForNextSubFolder;
                import_count = file_system_enumerator.FileCountIncludingChildren();
                logger.LogDebug($"Import folder has {import_count} files");
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }

            return true;
        }

        public int FileCountIncludingChildren()
        {
            var search_option = FolderSearchDepth == 0 ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;
            // Enumeration lists every file with '*', and the accept pattern is applied to each
            // file name afterwards.
            var wildcard = FileSystemUtil.WildcardToRegex(FilesToAccept, true);

            return _pathInfo.EnumerateFiles("*", search_option)
                .Count(file => FolderDepthIsOK(file) && wildcard.IsMatch(file.Name)); 
        }

        private bool FolderDepthIsOK(FileInfo file)
        {
            if (FolderSearchDepth == 0)
            {
                return !IgnoreTopLevelFiles;
            }

            // For C:\In\A\f.txt, the four parts minus the root's 2, minus 1 for the file name,
            // give depth 1; files directly in the root give 0.
            var file_folder_depth = file.FullName.Split(Path.DirectorySeparatorChar).Count() - _initialFolderDepth - 1;

            if (file_folder_depth == 0 && IgnoreTopLevelFiles)
            {
                return false;
            }

            // A search depth of -1 allows any depth.
            return file_folder_depth <= FolderSearchDepth || FolderSearchDepth == -1;
        }
    }
}
