/*
 * Serves a monitoring browser for a directory observee by mapping opaque node ids to files and
 * folders under the observee's root path. An id is the Base64 form, through EncodingHelper, of a
 * path relative to the root. getPath decodes an id and joins it to observee.Path, and getId
 * rebuilds an id from the chain of directories between the root and an entry. Each overridden
 * operation first runs guard, which rejects targets that are missing or not at or below the root.
 * It then uses the shared path helpers to build summaries, child lists, breadcrumbs, deletions or
 * file streams, always through the injected IFileSystem.
 */
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Util.Encoding;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Monitoring.Query.Directory
{
    public class DirectoryQueryService : BaseObserveeQueryService<DirectoryObservee>
    {
        private readonly ILogger _logger = Log.ForContext<DirectoryQueryService>();

        /// <summary>
        /// getPath decodes with this helper and getId encodes with it, so an id handed out by getId
        /// decodes back to the same relative path.
        /// </summary>
        private readonly EncodingHelper _encodingHelper;
        private readonly IFileSystem _filesystem;

        public DirectoryQueryService(IFileSystem filesystem, EncodingHelper encodingHelper)
        {
            _filesystem = filesystem;
            _encodingHelper = encodingHelper;
        }
        /// <summary>
        /// A null id yields the root summary, an existing file yields a FileNodeSummary, and
        /// anything else yields a DirectoryNodeSummary. guard runs first, so a directory reached
        /// here exists and lies under the root.
        /// </summary>
        protected override async Task<INodeSummary> GetNode(DirectoryObservee observee, string id = null, CancellationToken cancellationToken = default)
        {
            _logger.Information("Getting node {id} for observee {observeeId}", id, observee.Id);
            guard(observee, id);

            string? path = getPath(observee, id);
            // Read before branching so that a missing root gives a summary with Exists false
            // instead of an exception.
            bool rootExists = getObserveeDirectory(observee).Exists;

            if (id is null)
            {
                if (!rootExists)
                {
                    return new DirectoryObserveeRootSummary(observee, null, rootExists);
                }
                IDirectoryInfo? observeeDir = getObserveeDirectory(observee);
                _logger.Debug("Id not provided. Returning observee root summary for {path}", observeeDir.FullName);
                return new DirectoryObserveeRootSummary(observee, observeeDir);
            }
            else if (_filesystem.File.Exists(path))
            {
                IFileInfo? file = _filesystem.FileInfo.FromFileName(path);
                _logger.Debug("Id is a file. Returning file node summary for {path}", file.FullName);
                // The returned Id is rebuilt from the resolved file with getId rather than copied
                // from the request.
                return new FileNodeSummary(file) { Id = getId(observee, file) };
            }

            // Anything that is not an existing file is treated as a directory, and guard has
            // already confirmed that this directory exists.
            IDirectoryInfo? dir = _filesystem.DirectoryInfo.FromDirectoryName(path);
            _logger.Debug("Id is a directory. Returning directory node summary for {path}", dir.FullName);
            return new DirectoryNodeSummary(dir, observee.IncludedFileExtensions, observee.ExcludedFileExtensions) { Id = getId(observee, dir) };
        }

        /// <summary>
        /// Deletes only when observee.AllowDeletingFiles is set, and only a file or a directory
        /// with no files directly inside it. Returns false when the flag is off, when the node is
        /// the root summary, or when the entry is gone.
        /// </summary>
        protected override async Task<bool> DeleteNode(DirectoryObservee observee, string? id = null, CancellationToken cancellationToken = default)
        {
            _logger.Information("Deleting node {id} for observee {observeeId}", id, observee.Id);
            guard(observee, id);
            // Classification goes through GetNode, so the branch taken matches the summary type
            // the browser receives for this id.
            var node = await GetNode(observee, id);
            string? path = getPath(observee, id);
            IDirectoryInfo observeeDir = getObserveeDirectory(observee);

            if (node is FileNodeSummary && observee.AllowDeletingFiles)
            {
                IFileInfo? file = _filesystem.FileInfo.FromFileName(path);
                if (file.Exists)
                {
                    file.Delete();
                    _logger.Debug("File item deleted. Returning observee root summary for {path}", observeeDir.FullName);
                    return true;
                }
            }
            else if (node is DirectoryNodeSummary && observee.AllowDeletingFiles)
            {
                IDirectoryInfo? dir = _filesystem.DirectoryInfo.FromDirectoryName(path);
                if (dir.Exists)
                {
                    // Only files directly in this folder are checked, including ones the extension
                    // filters hide from the view. Subfolders are not counted here.
                    if (!dir.GetFiles().Any())
                    {
                        dir.Delete();
                        _logger.Debug("Directory item deleted. Returning observee root summary for {path}", observeeDir.FullName);
                        return true;
                    }
                    else
                    {
                        // Thrown instead of returning false, so a caller can tell a non-empty
                        // folder apart from deletion being disabled or the entry being missing.
                        throw new Exception("Cannot delete Folder because it contains files, these files made be hidden from the view.");
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lists direct children only. Files filtered by the observee's extension lists come first,
        /// then subdirectories unless ExcludeSubFolders is set. Subdirectories are not filtered by
        /// extension.
        /// </summary>
        protected override async Task<IEnumerable<INodeChild>> GetNodeChildren(DirectoryObservee observee, string? id, CancellationToken cancellationToken)
        {
            _logger.Information("Getting children in {id} for observee {observeeId}", id, observee.Id);
            guard(observee, id);

            string? path = getPath(observee, id);
            // guard accepts an id that names a file because it checks the file's directory, so
            // this check rejects file ids here.
            if (!_filesystem.Directory.Exists(path))
            {
                throw new InvalidOperationException($"Cannot get node children of file {path}");
            }

            IDirectoryInfo? dir = _filesystem.DirectoryInfo.FromDirectoryName(path);
            _logger.Debug("Getting children for {path}", dir);
            IFileInfo[]? files = dir.GetFiles()
                .Where(file =>
                    ExclusionStrategies.IsIncluded(
                        observee.IncludedFileExtensions,
                        observee.ExcludedFileExtensions,
                        file.Name))
                .ToArray();
            IDirectoryInfo[]? directories = observee.ExcludeSubFolders ? Array.Empty<IDirectoryInfo>() : dir.GetDirectories();

            // Select and Concat are deferred, so each child's id and its recursive count are
            // computed when the caller enumerates the result.
            return files.Select(f => getFileNodeChild(observee, f))
                .Concat(directories.Select(d => getDirectoryNodeChild(observee, d)));
        }

        /// <summary>
        /// Returns the breadcrumb from the root down to the target's parent, without the target
        /// itself. Example: with root C:\Data and target C:\Data\a\b\f.txt, getParentDirectories
        /// gives [a, b], and the result is [root, a, b]. A target that is the root gives an empty
        /// list.
        /// </summary>
        protected override async Task<IEnumerable<INodeChild>> GetParents(DirectoryObservee observee, string id, CancellationToken cancellationToken)
        {
            _logger.Information("Getting parents for {id} for observee {observeeId}", id, observee.Id);
            guard(observee, id);

            string? path = getPath(observee, id);
            IFileSystemInfo? info;
            if (_filesystem.File.Exists(path))
            {
                _logger.Debug("Path {path} is a file", path);
                // it's a file
                info = _filesystem.FileInfo.FromFileName(path);
            }
            else
            {
                _logger.Debug("Path {path} is a directory", path);
                // it's a dir
                info = _filesystem.DirectoryInfo.FromDirectoryName(path);
            }
            
            IEnumerable<IDirectoryInfo>? directories = getParentDirectories(observee, info);
            // Breadcrumb entries pass false so they skip the recursive file count and their
            // Children stays null.
            List<INodeChild>? children = directories?.Select(p => getDirectoryNodeChild(observee, p, false)).ToList();
            if (children is not null)
            {
                IDirectoryInfo? observeeDir = getObserveeDirectory(observee);
                // For the root itself, this returns an empty breadcrumb instead of one holding
                // only the root entry.
                if (isPathSame(info.FullName, observeeDir.FullName))
                {
                    return Enumerable.Empty<INodeChild>();
                }

                var rv = new List<INodeChild>
                {
                    // add root
                    getDirectoryNodeChild(observee, observeeDir)
                };
                rv.AddRange(children);
                return rv;
            }
            throw new InvalidOperationException("Requested path could not be found");
        }

        /// <summary>
        /// Copies the file's bytes into target. Only the opened file stream is disposed, and target
        /// stays open for the caller. guard checks only the containing directory, so an id that
        /// names a directory fails when the file is opened.
        /// </summary>
        protected override async Task ReadFileNodeData(DirectoryObservee observee, string id, Stream target, CancellationToken cancellationToken = default)
        {
            guard(observee, id);
            IFileInfo? file = _filesystem.FileInfo.FromFileName(getPath(observee, id));
            await using var fs = file.OpenRead();
            await fs.CopyToAsync(target, cancellationToken);
        }
        /// <summary>
        /// Ignores a trailing separator. For example "C:\Data\" matches "C:\Data".
        /// </summary>
        private bool isPathSame(string path1, string path2)
        {
            _logger.Debug("Comparing paths {source} and {target}", path1, path2);
            // The comparison is ordinal, so "C:\data" and "C:\Data" do not match. TrimEnd removes
            // every trailing separator of either kind, not just one.
            bool matches = String.Equals(path1.TrimEnd(_filesystem.Path.DirectorySeparatorChar,
                        _filesystem.Path.AltDirectorySeparatorChar), path2.TrimEnd(_filesystem.Path.DirectorySeparatorChar,
                        _filesystem.Path.AltDirectorySeparatorChar),
                    StringComparison.Ordinal);
            _logger.Debug("Result: {match}", matches ? "match" : "no match");
            return matches;
        }
        /// <summary>
        /// Walks upward from child and returns true once child or one of its ancestors equals
        /// parent by isPathSame. The loop ends before a directory with no Parent, so a filesystem
        /// root is never compared. Example: child C:\Data\a and parent C:\Data compare unequal
        /// first, then C:\Data matches.
        /// </summary>
        private bool parentCheck(IDirectoryInfo child, IFileSystemInfo parent)
        {
            bool check = false;
            while (child.Parent is not null)
            {
                if (isPathSame(child.FullName, parent.FullName))
                {
                    check = true;
                    break;
                }
                child = child.Parent;
            }

            return check;
        }
        /// <summary>
        /// A null or empty id stands for the root and passes once the observee has a Path. A
        /// missing target and a target outside the root throw the same exception and message, so
        /// callers cannot distinguish them.
        /// </summary>
        private void guard(DirectoryObservee observee, string? id)
        {
            _logger.Debug("Performing directory access check on {observeeId} for {nodeId}", observee.Id, id);
            IDirectoryInfo? observeeDir = getObserveeDirectory(observee);
            _logger.Verbose("Root: {path}", observeeDir.FullName);

            if (string.IsNullOrEmpty(id))
            {
                _logger.Debug("Id not provided, and can access root");
                return;
            }

            // requested path
            IFileInfo? targetFile = null;
            string? path = getPath(observee, id);
            if (_filesystem.File.Exists(path))
            {
                targetFile = _filesystem.FileInfo.FromFileName(path);
                _logger.Debug("Provided Id is a file {path}", targetFile.FullName);
            }
            // For a file, containment is checked on its containing directory. Otherwise the path
            // is taken as a directory, and a path that names nothing fails the Exists check.
            IDirectoryInfo? target = targetFile?.Directory ?? _filesystem.DirectoryInfo.FromDirectoryName(path);
            if (!target.Exists)
            {
                _logger.Information("Cannot find target {path}", target.FullName);
                throw new InvalidOperationException("Requested path could not be found");
            }

            // ensure it's not above the observee's path
            if (!parentCheck(target, observeeDir))
            {
                throw new InvalidOperationException("Requested path could not be found");
            }
        }
        /// <summary>
        /// A null id marks the observee root, which is shown with the observee's Name. Children
        /// always counts recursively, even when ExcludeSubFolders is set, and is skipped (null)
        /// when getChildrenCount is false because the count walks the whole subtree.
        /// </summary>
        private INodeChild getDirectoryNodeChild(DirectoryObservee observee, IDirectoryInfo dirInfo, bool getChildrenCount = true)
        {
            string? id = getId(observee, dirInfo);
            return new DirectoryNodeChild {
                Id = id, 
                Name = id is null ? observee.Name : dirInfo.Name, 
                Children = getChildrenCount ? dirInfo
                    .GetFiles("*", SearchOption.AllDirectories)
                    .Where(file =>
                        ExclusionStrategies.IsIncluded(
                            observee.IncludedFileExtensions,
                            observee.ExcludedFileExtensions,
                            file.Name))
                    .ToArray().Length 
                    : null, 
                Modified = dirInfo.LastWriteTimeUtc };
        }
        private string? getId(DirectoryObservee observee, IFileSystemInfo info)
        {
            // This is an exact comparison, unlike isPathSame, which ignores a trailing separator. A root path written
            // with a trailing separator or different casing falls through.
            if (_filesystem.DirectoryInfo.FromDirectoryName(observee.Path).FullName == info.FullName)
            {
                // observee root
                return null;
            }

            // The root-to-parent chain is joined with the entry's own name and then encoded.
            // Example: root C:\Data and file C:\Data\a\b\f.txt give parents [a, b]. The aggregate
            // is a\b, the path is a\b\f.txt, and the id is the Base64 form of that path.
            IEnumerable<IDirectoryInfo>? parents = getParentDirectories(observee, info);
            string? path = _filesystem.Path.Combine(
                parents.Aggregate(
                    string.Empty,
                    (s, directoryInfo) => _filesystem.Path.Combine(s, directoryInfo.Name)),
                info.Name);
            return _encodingHelper.ToBase64(path);
        }
        /// <summary>
        /// Returns the directories strictly between the root and info, ordered from the one just
        /// below the root down to info's own parent. The list is empty when info is the root, and
        /// also empty, with a warning, when the upward walk never meets the root.
        /// </summary>
        private IEnumerable<IDirectoryInfo> getParentDirectories(DirectoryObservee observee,
            IFileSystemInfo info)
        {
            _logger.Debug("Creating Id for {path}", info.FullName);
            _logger.Verbose("Observee: {path}", observee.Path);
            IDirectoryInfo? observeeDir = getObserveeDirectory(observee);
            _logger.Verbose("Found directory {directory}", observeeDir);
            var directories = new List<IDirectoryInfo>();
            if (isPathSame(observeeDir.FullName, info.FullName))
            {
                return directories;
            }

            IDirectoryInfo startChild;
            if (info is IDirectoryInfo infoDir)
            {
                _logger.Verbose("Is directory {directory}", infoDir);
                startChild = infoDir.Parent;
            }
            else if (info is IFileInfo infoFile)
            {
                _logger.Verbose("Is file {file}", infoFile);
                startChild = infoFile.Directory;
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }

            // An entry with no parent, or whose parent does not exist, cannot be placed under the
            // root.
            if (startChild == null || !startChild.Exists)
            {
                throw new InvalidOperationException("Target has no parent.");
            }
            
            bool matchFound = false;
            // Stops before a directory with no Parent, so a walk that climbs to the filesystem
            // root without meeting the observee root ends unmatched.
            while (startChild.Parent is not null)
            {
                if (isPathSame(startChild.FullName, observeeDir.FullName))
                {
                    _logger.Verbose("Found parent. Finishing search");
                    matchFound = true;
                    break;
                }

                _logger.Verbose("Parent not yet found. Continuing");
                directories.Add(startChild);
                startChild = startChild.Parent;
            }

            if (!matchFound)
            {
                _logger.Warning("No parent matched for {target} in {observee}", info.FullName, observeeDir.FullName);
                return Enumerable.Empty<IDirectoryInfo>();
            }

            // Directories are collected bottom-up during the walk and reversed so that ids and
            // breadcrumbs read from the root down.
            directories.Reverse();
            return directories;
        }
        /// <summary>
        /// guard calls this before any file access, so an operation on an observee without a Path
        /// fails with ArgumentNullException named for the observee.
        /// </summary>
        private IDirectoryInfo getObserveeDirectory(DirectoryObservee observee)
        {
            if (observee.Path is null)
            {
                throw new ArgumentNullException(nameof(observee));
            }

            return _filesystem.DirectoryInfo.FromDirectoryName(observee.Path);
        }
        private INodeChild getFileNodeChild(DirectoryObservee observee, IFileInfo fileInfo)
        {
            return new FileNodeChild
            {
                Id = getId(observee, fileInfo), 
                Name = fileInfo.Name, 
                Modified = fileInfo.LastWriteTimeUtc
            };
        }

        /// <summary>
        /// A null id means the root. Path.Combine returns the decoded part alone when that part is
        /// rooted, which is why guard checks containment against the root after this call.
        /// </summary>
        private string getPath(DirectoryObservee observee, string? id)
        {
            if (id is not null)
            {
                return _filesystem.Path.Combine(observee.Path, _encodingHelper.FromBase64(id));
            }

            return observee.Path;
        }
        /// <summary>
        /// Leaf entry for a file in a child list. Children is always null, and CanDelete has no
        /// setter or initializer, so it stays false.
        /// </summary>
        private class FileNodeChild : INodeChild
        {
            public string Type => "file";
            public string Id { get; internal set; }
            public string Name { get; internal set; }
            public int? Children => null;
            public DateTimeOffset? Modified { get; internal set; }
            public bool CanDelete { get; }
        }
        /// <summary>
        /// Children holds the recursive filtered file count, or null for breadcrumb entries.
        /// CanDelete is always false.
        /// </summary>
        private class DirectoryNodeChild : INodeChild
        {
            public string Type => "directory";
            public string Id { get; internal set; }
            public string Name { get; internal set; }
            public int? Children
            {
                get;
                internal set;
            }
            public DateTimeOffset? Modified
            {
                get;
                internal set;
            }

            public bool CanDelete => false;
        }
        /// <summary>
        /// Summary for the observee itself. Id is never set and stays null, matching getId's null
        /// for the root. Items follows ExcludeSubFolders, counting only top-level files when set,
        /// and is recomputed on each read. Modified is always null.
        /// </summary>
        private class DirectoryObserveeRootSummary : INodeSummary
        {
            private readonly IDirectoryInfo _directory;
            private readonly DirectoryObservee _observee;

            public DirectoryObserveeRootSummary(DirectoryObservee observee, IDirectoryInfo? directory, bool exists = true)
            {
                _observee = observee;
                _directory = directory;
                Exists = exists;
            }

            public string Id { get; }
            public string Name => _observee.Name;
            public bool Exists { get; }
            public string Description => _observee.Description;

            public int? Items => _directory.EnumerateFiles("*", _observee.ExcludeSubFolders
                ? SearchOption.TopDirectoryOnly
                : SearchOption.AllDirectories).Count(i => ExclusionStrategies.IsIncluded(
                _observee.IncludedFileExtensions,
                _observee.ExcludedFileExtensions,
                i.Name));

            public DateTimeOffset? Modified => null;
        }
    }
}
