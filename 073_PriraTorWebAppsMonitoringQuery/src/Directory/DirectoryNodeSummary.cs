/*
 * Summarizes one directory below an observee root. Name and Modified are read from the wrapped
 * IDirectoryInfo on each access. Items counts the files in the directory and in all its
 * subdirectories that pass ExclusionStrategies.IsIncluded with the included and excluded extension
 * lists.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace PriraTor.WebApps.Monitoring.Query.Directory
{
    public class DirectoryNodeSummary : INodeSummary
    {
        private readonly IDirectoryInfo _dir;
        private readonly string[] _excludedFileExtension;
        private readonly string[] _includedFileExtension;

        public DirectoryNodeSummary(
            IDirectoryInfo dir, 
            string[] includedFileExtension, 
            string[] excludedFileExtension,
            bool exists = true)
        {
            _dir = dir;
            _excludedFileExtension = excludedFileExtension;
            _includedFileExtension = includedFileExtension;
            // Exists is fixed here and never read from disk; the query service relies on the
            // default of true.
            Exists = exists;
        }

        public string Id { get; set; }
        public string Name => _dir.Name;
        /// <summary>
        /// Recomputed on every read by walking the whole subtree, so the cost grows with the number
        /// of files.
        /// </summary>
        public int? Items => _dir
            .GetFiles("*", SearchOption.AllDirectories)
            .Where(file =>
                ExclusionStrategies.IsIncluded(
                    _includedFileExtension,
                    _excludedFileExtension,
                    file.Name))
            .ToArray().Length;

        public DateTimeOffset? Modified => new DateTimeOffset(_dir.LastWriteTimeUtc);
        public bool Exists { get; }
    }
}
