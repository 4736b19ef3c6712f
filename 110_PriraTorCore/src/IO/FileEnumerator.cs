/*
 * Maintains a tree of enumerators mirroring a folder and its subfolders, each caching a sorted
 * list of accepted files, so callers can take the next file via CurrentFilePath and then drop it
 * with RemoveCurrentFile. Refresh loads a node from disk once, filters each file through
 * PerformFileAction, sorts, and recurses into child nodes, which copy their settings from the
 * parent in the private constructor. CurrentFilePath serves files depth-first, taking a child's
 * files before the node's own, and prunes children that have run dry. LastRefresh marks whether a
 * node is loaded; Clear resets it so the next Refresh re-reads disk.
 */
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Core.IO
{
    /// <summary>
    /// Recursively enumerates all folders and sorted files.
    /// </summary>
    public class FileEnumerator : IFileEnumerator
    {
        private readonly ILogger _logger;
        private readonly IFileEnumeratorFilter _filter;
        /// <summary>
        /// Sentinel meaning "never refreshed"; IsLoaded compares LastRefresh against it and Clear
        /// restores it.
        /// </summary>
        private static readonly DateTime UnsetDate = new DateTime(1900, 1, 1);

        private DirectoryInfo _folderInfo;
        /// <summary>
        /// Child enumerators, one per subfolder kept after Refresh, in the order chosen by
        /// SortFolders; index 0 is the node CurrentFilePath and RemoveCurrentFile work on first.
        /// </summary>
        private List<FileEnumerator> _folderNodes = [];
        /// <summary>
        /// Files accepted in this folder only, not in subfolders, sorted by SortFiles; index 0 is
        /// this folder's current file.
        /// </summary>
        private List<FileInfo> _folderFiles = [];

        /// <summary>
        /// Builds a root node with no folder; FolderPath must be set before Refresh, otherwise
        /// Directory.Exists fails and Refresh just empties the lists.
        /// </summary>
        public FileEnumerator(ILogger logger, IFileEnumeratorFilter filter)
            : this(null, null, logger, filter)
        { }

        /// <summary>
        /// Child nodes inherit every setting listed below from the parent; FileCacheLimit is not
        /// copied, so children keep the type default of 0.
        /// </summary>
        private FileEnumerator(FileEnumerator parent, string folder_path, ILogger logger, IFileEnumeratorFilter filter)
        {
            _logger = logger;
            _filter = filter;
            LastRefresh = UnsetDate;
            if (parent != null)
            {
                FilesToAccept = parent.FilesToAccept;
                FilesToDelete = parent.FilesToDelete;
                FilesToIgnore = parent.FilesToIgnore;
                FileSortMode = parent.FileSortMode;
                FolderSortMode = parent.FolderSortMode;
                RefreshMode = parent.RefreshMode;
                AutoRefresh = parent.AutoRefresh;
                DeleteEmptySubFolders = parent.DeleteEmptySubFolders;
                IgnoreInUseFiles = parent.IgnoreInUseFiles;
                IgnoreSystemHiddenFiles = parent.IgnoreSystemHiddenFiles;
                // Depth counts down per level: a root at 2 gives children 1 and grandchildren 0,
                // and a node at 0 never lists subfolders; -1 is not above 0 so it stays -1 at
                // every level.
                if (parent.FolderSearchDepth > 0)
                    FolderSearchDepth = parent.FolderSearchDepth - 1;
                else
                    FolderSearchDepth = parent.FolderSearchDepth;

            }
            else
            {
                // FolderSearchDepth and AutoRefresh are not set here, so a root starts at 0 (no
                // subfolders) and false until the caller sets them.
                FilesToAccept = string.Empty;
                FilesToDelete = null;
                FilesToIgnore = null;
                RefreshMode = FolderRefreshModes.RefreshAll;
                FileSortMode = FileSortModes.SortByCreateTimeAscending;
                FolderSortMode = FileSortModes.SortByCreateTimeAscending;
                DeleteEmptySubFolders = false;
                IgnoreInUseFiles = false;
                IgnoreSystemHiddenFiles = true;
            }
            FolderPath = folder_path ?? string.Empty;
            // Decides root behaviour: only the root clears and reloads itself when empty in
            // Refresh and runs RemoveMissingFiles after RemoveCurrentFile.
            isSubFolder = (parent != null);
        }

        public string FolderPath
        {
            get => _folderInfo?.FullName ?? string.Empty;
            // Null or empty values are ignored, so the previous folder stays in place.
            set { if (!string.IsNullOrEmpty(value)) _folderInfo = new DirectoryInfo(value); }
        }

        public string Name => _folderInfo?.Name ?? string.Empty;

        public DateTime LastRefresh { get; private set; }

        /// <summary>
        /// True once any Refresh has stamped LastRefresh, even a RefreshToFirstFile pass that
        /// stopped early.
        /// </summary>
        public bool IsLoaded => LastRefresh > UnsetDate;

        public FileSortModes FileSortMode { get; set; }
        public FileSortModes FolderSortMode { get; set; }
        public FolderRefreshModes RefreshMode { get; set; }
        public bool AutoRefresh { get; set; }

        public string FilesToAccept { get; set; }
        public string FilesToIgnore { get; set; }
        public string FilesToDelete { get; set; }

        /// <summary>
        /// The cache limit specifies how many files should be cached in advance.
        /// Values: 0 or less = unlimited, any positive number = cache limit.
        /// </summary>
        public int FileCacheLimit { get; set; }

        /// <summary>
        /// Recursively load folders below root.
        /// Values: 0 = disabled, -1 = unlimited, any positive number = child folder search depth.
        /// </summary>
        public int FolderSearchDepth { get; set; }

        /// <summary>
        /// Empty sub-folders will be auto-deleted once processed. Note: Root folder will not be deleted regardless. Defaults to false.
        /// </summary>
        public bool DeleteEmptySubFolders { get; set; }

        /// <summary>
        /// Ensure that files being written to disk are not added to the cache.
        /// Note: This enables valid use-case for CurrentFilePath & RemoveCurrentFile in separate asynchronous contexts.
        /// </summary>
        public bool IgnoreInUseFiles { get; set; }

        /// <summary>
        /// Ignore hidden files that also have the system flag set.
        /// This is useful because the underlying fs libraries cannot delete files when the system flag is set.
        /// </summary>
        public bool IgnoreSystemHiddenFiles { get; set; }

        public bool isRootSearchFolder => !isSubFolder;

        public bool isSubFolder { get; private set; }

        public bool RemoveMissingFiles()
        {
            // The early-stop flag only matters between recursive calls, so the public entry
            // discards it.
            bool _ = false; // not relevant to caller
            return RemoveMissingFiles(ref _);
        }

        /// <summary>
        /// Walks children depth-first, then drops this folder's cached files that no longer exist
        /// on disk; returns false only if something threw.
        /// </summary>
        private bool RemoveMissingFiles(ref bool existing_found)
        {
            try
            {
                bool firstOnly = RefreshMode == FolderRefreshModes.RefreshToFirstFile;

                // Loads the node first so there is a list to check.
                if (!IsLoaded) Refresh();

                foreach (var fnode in _folderNodes)
                {
                    if (!fnode.RemoveMissingFiles(ref existing_found))
                        return false;

                    // existing_found is shared by reference through the whole walk, so once a
                    // child finds a live file in RefreshToFirstFile mode every ancestor stops as
                    // well.
                    if (existing_found)
                        return true;
                }
                // The index only advances on a kept file because RemoveAt shifts the next entry
                // into position i.
                for (int i = 0; i < _folderFiles.Count;)
                {
                    if (File.Exists(_folderFiles[i].FullName))
                    {
                        // In RefreshToFirstFile mode only the leading entries are checked: the
                        // loop stops at the first file that exists and leaves later entries
                        // unverified.
                        if (firstOnly)
                        {
                            existing_found = true;
                            break;
                        }
                        else
                            i++;
                    }
                    else
                        _folderFiles.RemoveAt(i);
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Returns the next file depth-first: the first child that yields a path wins, otherwise
        /// the first of this folder's files accepted by the filter, otherwise null.
        /// </summary>
        public string CurrentFilePath
        {
            get
            {
                if (AutoRefresh) Refresh();

                for (int i = 0; i < _folderNodes.Count;)
                {
                    var _folder_node = _folderNodes[i];
                    string current_path = _folder_node.CurrentFilePath;
                    if (!string.IsNullOrEmpty(current_path))
                        return current_path;
                    else
                    {
                        // A child that yields nothing is treated as finished; it is deleted from
                        // disk only if that option is on, but always dropped from the list.
                        if (DeleteEmptySubFolders)
                            _folder_node.DeleteFolderIfEmpty();

                        _folderNodes.RemoveAt(i);
                        // No increment because RemoveAt moved the next child into slot i.
                        continue;
                    }
                }

                // Cached files already passed the filter in PerformFileAction; they are checked
                // again here against the filter's current answer.
                FileInfo first_file = _folderFiles.FirstOrDefault(_filter.Accept);
                if (first_file != null)
                    return first_file.FullName;

                return null;
            }
        }

        /// <summary>
        /// Removes current file
        /// </summary>
        /// <param name="is_inuse">If true, original file location needs to be retained as subsequently accessed</param>
        /// <returns>False if current file couldn't be removed.</returns>
        public bool RemoveCurrentFile(bool is_inuse = false)
        {
            bool _ = false; // not relevant to caller
            return RemoveCurrentFile(is_inuse, ref _);
        }

        /// <summary>
        /// remove_parent tells the caller that this node is now empty and its entry should be
        /// dropped; the result is true when some node removed a file.
        /// </summary>
        private bool RemoveCurrentFile(bool is_inuse, ref bool remove_parent)
        {
            /*
             * The is_inuse flag exists to prevent a file being deleted when it's been cached
             * in memory ahead of time and is still being processed by an external process.
             */
            bool handled = false;

            // A ref parameter cannot be captured by a lambda, so a local copy is passed into the
            // children and read back afterwards.
            bool local_remove_parent = remove_parent;

            // FindIndex calls RemoveCurrentFile on each child in turn until one reports it handled
            // the removal, so only one file is removed per call.
            if (_folderNodes.FindIndex(f => f.RemoveCurrentFile(is_inuse, ref local_remove_parent)) > -1)
            {
                handled = true;
                if (local_remove_parent)
                {
                    // The drained child is dropped, and this node reports itself empty to its own
                    // parent only when it has no files or children left either.
                    _folderNodes.RemoveAt(0);
                    remove_parent = (_folderFiles.Count == 0 && _folderNodes.Count == 0);
                }
            }
            else
            if (_folderFiles.Count > 0)
            {
                _folderFiles.RemoveAt(0);
                // A leaf asks to be dropped only when the file was in use and was its last one;
                // otherwise an empty child stays until CurrentFilePath or Refresh prunes it.
                remove_parent = is_inuse && (_folderFiles.Count == 0);
                handled = true;
            }

            // Clean-up runs once at the top of the recursion, not in every node.
            if (isRootSearchFolder)
            {
                RemoveMissingFiles();
                if (AutoRefresh) Refresh();
            }

            return handled;
        }

        public void Refresh()
        {
            try
            {
                // A vanished folder empties the node but leaves LastRefresh untouched, so IsLoaded
                // keeps its previous value.
                if (!Directory.Exists(_folderInfo?.FullName))
                {
                    _folderFiles.Clear();
                    _folderNodes.Clear();
                    return;
                }

                // A loaded root that has been drained is reset here so the block below enumerates
                // the folder again; without this a root would never pick up new files.
                if (isRootSearchFolder && IsLoaded && _folderFiles.Count == 0 && _folderNodes.Count == 0)
                    Clear();

                // Disk is only read when the node is not loaded; later calls just revisit the
                // child nodes below.
                if (!IsLoaded)
                {
                    if (FolderSearchDepth != 0)
                    {
                        _folderNodes = _folderInfo.EnumerateDirectories()
                            .Select(d => new FileEnumerator(this, d.FullName, _logger, _filter)).ToList();
                    }

                    if (RefreshMode != FolderRefreshModes.RefreshFoldersOnly)
                    {
                        // The limit is applied to raw enumeration order before filtering and
                        // sorting: with a limit of 10 and 100 files, only the first 10 listed are
                        // considered and only those are sorted.
                        var files =
                            (FileCacheLimit > 0)
                            ? _folderInfo.EnumerateFiles().Take(FileCacheLimit)
                            : _folderInfo.EnumerateFiles();

                        foreach (FileInfo file in files)
                        {
                            // Filters, deletes or accepts the file; its result is not used here.
                            PerformFileAction(file);
                        }
                    }

                    Sort();

                    if (RefreshMode != FolderRefreshModes.RefreshFoldersOnly && IgnoreInUseFiles)
                    {
                        // Only the leading run of in-use files is removed: for a, b, c, d where a,
                        // b and d are in use, a and b are dropped and c and d stay.
                        var inuse_files = _folderFiles.TakeWhile(file => FileSystemUtil.FileIsInUse(file.FullName)).ToList();
                        if (inuse_files.Count > 0)
                        {
                            _folderFiles.RemoveRange(0, inuse_files.Count);
                            inuse_files.ForEach(file => _logger.LogWarning($"Ignoring adding in-use file: {file.Name}"));
                        }
                    }
                }

                for (int i = 0; i < _folderNodes.Count;)
                {
                    var _folder_node = _folderNodes[i];
                    _folder_node.Refresh();

                    // A child is pruned if it was deleted as empty or, outside folder-only mode,
                    // holds no files and no subfolders after its own refresh.
                    if ((DeleteEmptySubFolders && _folder_node.DeleteFolderIfEmpty())
                        || (RefreshMode != FolderRefreshModes.RefreshFoldersOnly && _folder_node.FileCount == 0 && _folder_node.FolderCount == 0))
                    {
                        _folderNodes.RemoveAt(i);
                        continue;
                    }

                    // In RefreshToFirstFile mode only the first surviving child is refreshed;
                    // later children stay unloaded until visited.
                    if (RefreshMode == FolderRefreshModes.RefreshToFirstFile)
                    {
                        LastRefresh = DateTime.Now;
                        return;
                    }

                    i++;
                }

                LastRefresh = DateTime.Now;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        public int FileCount => _folderFiles.Count;

        public int FolderCount => _folderNodes.Count;

        /// <summary>
        /// Deletes a folder if it's already been refreshed and is confirmed to be empty.
        /// </summary>
        /// <returns>False if folder hasn't been loaded or refreshed yet, or is confirmed to not be empty.</returns>
        public bool DeleteFolderIfEmpty()
        {
            // Loads the node first so the counts below reflect the disk.
            if (!IsLoaded)
                Refresh();

            // A folder that no longer exists counts as successfully deleted.
            if (!Directory.Exists(_folderInfo?.FullName))
                return true;

            if (FolderCount > 0 || FileCount > 0)
                return false;

            return DeleteFolderIfEmpty(_folderInfo);
        }

        public static bool DeleteFolderIfEmpty(DirectoryInfo folder_info)
        {
            // Deletion is attempted only after FolderIsEmpty confirms the folder is empty on disk.
            return FolderIsEmpty(folder_info) && DirectoryDeleter.Instance.Delete(folder_info.FullName);
        }

        public static bool FolderIsEmpty(DirectoryInfo folder_info)
        {
            if (!Directory.Exists(folder_info.FullName))
                return true;

            // Files that are both hidden and system do not count as content, so a folder holding
            // only such files is empty; a file that is merely hidden does count.
            if (folder_info.EnumerateFiles().Any(f => (f.Attributes & (FileAttributes.Hidden | FileAttributes.System)) != (FileAttributes.Hidden | FileAttributes.System)))
                return false;

            return !folder_info.EnumerateDirectories().Any();
        }

        public void Clear()
        {
            // Children are cleared first so their lists are released as well.
            _folderNodes.ForEach(f => f.Clear());
            _folderNodes.Clear();
            _folderFiles.Clear();
            LastRefresh = UnsetDate;
        }

        /// <summary>
        /// Decides one file's fate in fixed order: filter, system+hidden, ignore pattern, delete
        /// pattern, accept pattern; anything left is ignored. Returns false only when an exception
        /// was logged.
        /// </summary>
        private bool PerformFileAction(FileInfo file)
        {
            try
            {
                if (!_filter.Accept(file))
                {
                    _logger.LogDebug($"File '{{FileName:l}}' excluded by filter {{FilterName:l}}", file.Name, _filter.GetType().Name);
                    return true;
                }

                if (IgnoreSystemHiddenFiles && (file.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == (FileAttributes.Hidden | FileAttributes.System))
                {
                    _logger.LogDebug("Ignoring System+Hidden file: {name:l}", file.Name);
                    return true;
                }

                if (!string.IsNullOrEmpty(FilesToIgnore) && (new Wildcard(FilesToIgnore)).MatchesFilename(file.Name, true))
                {
                    _logger.LogDebug("Explicitly ignoring file: {name:l}", file.Name);
                    return true;
                }

                // Matches are deleted from disk and never cached, unless in-use checking is on and
                // the file is busy, in which case it is skipped.
                if (!string.IsNullOrEmpty(FilesToDelete) && (new Wildcard(FilesToDelete)).MatchesFilename(file.Name, true))
                {
                    if (IgnoreInUseFiles && FileSystemUtil.FileIsInUse(file.FullName))
                    {
                        _logger.LogWarning("Ignoring delete of in-use file: {name:l}", file.Name);
                        return true;
                    }

                    _logger.LogDebug("Deleting matched file: {name:l}", file.Name);
                    FileDeleter.Instance.Delete(file.FullName);
                    return true;
                }

                // Only files matching FilesToAccept reach the cache; everything else falls through
                // to the implicit ignore below.
                if ((new Wildcard(FilesToAccept)).MatchesFilename(file.Name, true))
                {
                    _logger.LogDebug("Accepting file: {name:l}", file.Name);
                    _folderFiles.Add(file);
                    return true;
                }

                _logger.LogDebug("Implicitly ignoring file: {name:l}", file.Name);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        private bool Sort()
        {
            // SortFolders runs only if SortFiles succeeded.
            return SortFiles() && SortFolders();
        }

        private bool SortFolders()
        {
            try
            {
                switch (FolderSortMode)
                {
                    case FileSortModes.SortByCreateTimeAscending:
                        // Folders are ordered by their own creation time, not by their contents.
                        _folderNodes = _folderNodes.OrderBy(f => f._folderInfo.CreationTime).ToList();
                        break;

                    case FileSortModes.SortByCreateTimeDescending:
                        _folderNodes = _folderNodes.OrderByDescending(f => f._folderInfo.CreationTime).ToList();
                        break;

                    case FileSortModes.SortByNameAscending:
                        _folderNodes = _folderNodes.OrderBy(f => f.Name, new NaturalComparer()).ToList();
                        break;

                    case FileSortModes.SortByNameDescending:
                        _folderNodes = _folderNodes.OrderByDescending(f => f.Name, new NaturalComparer()).ToList();
                        break;

                    // Any other mode leaves the enumeration order unchanged.
                    default:
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private bool SortFiles()
        {
            try
            {
                switch (FileSortMode)
                {
                    case FileSortModes.SortByCreateTimeAscending:
                        _folderFiles = _folderFiles.OrderBy(f => f.CreationTime).ToList();
                        break;

                    case FileSortModes.SortByCreateTimeDescending:
                        _folderFiles = _folderFiles.OrderByDescending(f => f.CreationTime).ToList();
                        break;

                    case FileSortModes.SortByNameAscending:
                        _folderFiles = _folderFiles.OrderBy(f => f.Name, new NaturalComparer()).ToList();
                        break;

                    case FileSortModes.SortByNameDescending:
                        _folderFiles = _folderFiles.OrderByDescending(f => f.Name, new NaturalComparer()).ToList();
                        break;

                    // Any other mode leaves the files in enumeration order.
                    default:
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Very fast file count recursively.
        /// </summary>
        /// <returns>File count</returns>
        public int FastFileCountRecursive()
        {
            // Any depth other than 0, including limits such as 2, counts files in all nested
            // folders.
            var so = FolderSearchDepth == 0 ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;
            // Only FilesToAccept is applied; the filter, ignore and delete patterns and attribute
            // checks are not, so this can exceed the number of files the enumerator would serve.
            return _folderInfo.EnumerateFiles("*", so).Where(f => (new Wildcard(FilesToAccept)).MatchesFilename(f.Name, true)).Count();
        }
    }
}
