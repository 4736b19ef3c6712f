/*
 * Lists the folders under a root depth first, then the files in them, each level ordered by
 * creation time. Folders come out root first, with every folder before its own subfolders, and
 * files are grouped by folder in that order. A missing root gives empty results rather than an
 * error.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Desktop.Common
{
    internal class SimpleFileEnumerator
    {
        /// <summary>
        /// -1 means no depth limit.
        /// </summary>
        private readonly int _maxDepth;
        private string _rootFolder;
        private DirectoryInfo _rootInfo;

        internal string RootFolder
        {
            get => _rootFolder;
            // _rootInfo is only set when the new path exists, so setting a missing or empty
            // path clears the root and enumeration yields nothing.
            set
            {
                _rootFolder = value;
                if (!string.IsNullOrEmpty(_rootFolder) && Directory.Exists(_rootFolder))
                {
                    _rootInfo = new DirectoryInfo(_rootFolder);
                }
                else
                {
                    _rootInfo = null;
                }
            }
        }

        internal SimpleFileEnumerator(string root_folder, int max_depth = -1)
        {
            RootFolder = root_folder;
            _maxDepth = max_depth;
        }

        internal IEnumerable<FileInfo> EnumerateFiles()
        {
            // Existence is checked again because the folder may have been removed after RootFolder
            // was set.
            if (_rootInfo == null || !Directory.Exists(_rootInfo.FullName))
            {
                return new List<FileInfo>();
            }

            // The files are read lazily, folder by folder, only as the result is enumerated.
            return EnumerateFolders().SelectMany(dir => dir.EnumerateFiles().OrderBy(file => file.CreationTime));
        }

        internal List<DirectoryInfo> EnumerateFolders()
        {
            var dirs = new List<DirectoryInfo>();

            if (_rootInfo != null && Directory.Exists(_rootInfo.FullName))
            {
                EnumerateFolders(_rootInfo, 0, dirs);
            }

            return dirs;
        }

        private void EnumerateFolders(DirectoryInfo directory_info, int level, List<DirectoryInfo> directories)
        {
            directories.Add(directory_info);

            // With max_depth 1, the root (level 0) and its children (level 1) are added, and the
            // children's subfolders are never visited.
            if (_maxDepth == -1 || level < _maxDepth)
            {
                foreach (var subDir in directory_info.EnumerateDirectories().OrderBy(dir => dir.CreationTime))
                {
                    EnumerateFolders(subDir, level + 1, directories);
                }
            }
        }
    }
}
