/*
 * Manages upload sessions as directories under an upload page's SessionsDirectory: files are
 * added, read, listed or removed per session name. CommitSession runs every enabled, supported
 * output executor over the session directory and deletes the directory only when all of them
 * succeeded. Every session and file path is passed through isWithinDirectory, so names containing
 * ".." or rooted paths cannot point outside the page's sessions directory or the session
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.App.Upload.Outputs;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.FileSystem;
using Serilog;

namespace PriraTor.WebApps.App.Upload
{
    public class UploadService : IUploadService
    {
        private readonly ILogger _logger = Log.ForContext<UploadService>();
        private readonly IPageManagementService _pageManagement;
        private readonly ConfigurationService _configurationService;
        private readonly IFileSystem _filesystem;
        private readonly IProfileService _profileService;
        private readonly OutputResolvingFactory _outputFactory;

        public UploadService(IPageManagementService pageManagement, IFileSystem filesystem, IProfileService profileService, OutputResolvingFactory outputFactory, ConfigurationService configurationService)
        {
            _pageManagement = pageManagement;
            _filesystem = filesystem;
            _profileService = profileService;
            _outputFactory = outputFactory;
            _configurationService = configurationService;
        }

        /// <summary>
        /// The file is stored under the name returned by GetUniqueFile for the session directory,
        /// and that stored name, not the requested one, is returned.
        /// </summary>
        public async Task<IUploadFile> AddFileToSession(string pageId, string sessionId, string fileName, Stream source,
            CancellationToken cancellationToken)
        {
            var directory = getSessionDirectory(pageId, sessionId);
            directory.CreateIfNotExists();
            var nextName = getNextName(directory, fileName);

            // Rejects names that would resolve outside the session directory before anything is
            // created.
            if (!isWithinDirectory(directory.FullName, _filesystem.Path.Combine(directory.FullName, nextName)))
            {
                throw new ArgumentException("Invalid file name", nameof(fileName));
            }

            string targetFile = null;

            try
            {
                var path = _filesystem.Path.Combine(directory.FullName, nextName);

                // CreateNew fails if the path already exists. In that case targetFile is still
                // null, so the catch below never deletes a file this call did not create.
                using (var fs = _filesystem.FileStream.Create(path, FileMode.CreateNew))
                {
                    targetFile = path;
                    await source.CopyToAsync(fs, 4096, cancellationToken);
                    await fs.FlushAsync(cancellationToken);

                    return new UploadFile(nextName, fs.Length, false);
                }
            }
            catch
            {
                // After a failed copy or flush, the partially written file is removed before the
                // exception is rethrown.
                if (targetFile != null && _filesystem.File.Exists(targetFile)) _filesystem.File.Delete(targetFile);
                throw;
            }
        }

        public async Task<IUploadFile> RemoveFileFromSession(string pageId, string sessionId, string name, CancellationToken cancellationToken = default)
        {
            // The session directory itself is not needed here, so the out value is discarded.
            var file = getSessionFile(pageId, sessionId, name, out var _);
            if (file == null) return null;
            // The response is built before Delete, so the name and length are read while the file
            // still exists.
            var response = new UploadFile(file, true);
            file.Delete();

            return response;
        }

        /// <summary>
        /// Returns null, rather than throwing, when the session directory is missing, the name
        /// escapes it, or the file does not exist.
        /// </summary>
        private IFileInfo getSessionFile(string pageId, string sessionId, string name, out IDirectoryInfo directory)
        {
            directory = getSessionDirectory(pageId, sessionId);

            if (!directory.Exists)
            {
                return null;
            }

            var filePath = _filesystem.Path.Combine(directory.FullName, name);

            if (!isWithinDirectory(directory.FullName, filePath))
            {
                return null;
            }

            var file = _filesystem.FileInfo.FromFileName(filePath);

            return file.Exists ? file : null;
        }

        public async Task<IUploadFile> ReadFileFromSession(string pageId, string sessionId, string name, Stream target,
            CancellationToken cancellationToken = new CancellationToken())
        {
            var info = getSessionFile(pageId, sessionId, name, out _);

            if (info == null)
            {
                return null;
            }

            var file = new UploadFile(info);

            using (var fs = info.OpenRead())
            {
                await fs.CopyToAsync(target, 4096, cancellationToken);
            }

            return file;
        }
        
        /// <summary>
        /// Unlike the overload above, this returns the file stream still open; the caller owns it
        /// and must dispose it. Null means no such file.
        /// </summary>
        public async Task<(Stream data, IUploadFile file)?> ReadFileFromSession(string pageId, string sessionId, string name,
            CancellationToken cancellationToken)
        {
            var info = getSessionFile(pageId, sessionId, name, out _);
            if (info == null) return null;

            var file = new UploadFile(info, false);
            var fs = info.OpenRead();

            return (fs, file);
        }

        private string getNextName(IDirectoryInfo directory, string name)
        {
            return directory.GetUniqueFile(name);
        }

        private IDirectoryInfo getSessionDirectory(string pageId, string sessionName)
        {
            var page = getPage(pageId);
            return getSessionDirectory(page, sessionName);
        }

        /// <summary>
        /// Creates the page's sessions directory as a side effect, even for reads. The session
        /// directory itself is only located here, not created.
        /// </summary>
        private IDirectoryInfo getSessionDirectory(IUploadPage page, string sessionName)
        {
            var pagesDirectory = _filesystem.DirectoryInfo.FromDirectoryName(page.SessionsDirectory);
            pagesDirectory.CreateIfNotExists();
            var sessionPath = _filesystem.Path.Combine(pagesDirectory.FullName, sessionName);

            if (!isWithinDirectory(pagesDirectory.FullName, sessionPath))
            {
                throw new ArgumentException("Invalid session name", nameof(sessionName));
            }

            return _filesystem.DirectoryInfo.FromDirectoryName(sessionPath);
        }

        /// <summary>
        /// Compares full paths as ordinal strings against the base plus a trailing separator. With
        /// base "/data/s", the prefix is "/data/s/"; "/data/s/../x" normalises to "/data/x" and
        /// fails, and "/data/s/" itself trims to "/data/s", which is no longer than the prefix and
        /// also fails.
        /// </summary>
        private bool isWithinDirectory(string baseDirectory, string path)
        {
            var separator = _filesystem.Path.DirectorySeparatorChar.ToString();
            var basePath = _filesystem.Path.GetFullPath(baseDirectory);
            var prefix = basePath.EndsWith(separator) ? basePath : basePath + separator;
            var fullPath = _filesystem.Path.GetFullPath(path).TrimEnd(_filesystem.Path.DirectorySeparatorChar);

            return fullPath.StartsWith(prefix, StringComparison.Ordinal) && fullPath.Length > prefix.Length;
        }

        private IUploadPage getPage(string pageId)
        {
            return _pageManagement.GetPage<IUploadPage>(pageId);
        }

        /// <summary>
        /// Throws if the page is unknown; a session name that escapes the sessions directory throws
        /// ArgumentException before any output runs.
        /// </summary>
        public async Task<bool> CommitSession(string pageId, string sessionId, IPrincipal user,
            IMetadataCollection metadata = null, CancellationToken cancellationToken = default)
        {
            var page = getPage(pageId);
            if (page == null)
            {
                throw new InvalidOperationException("Page does not exist");
            }

            var sessionDirectory = getSessionDirectory(page, sessionId);

            var profile = await _profileService.GetSummary(user.GetUserId());
            var outputContext = new UploadOutputContext
            {
                Metadata = metadata, SessionDirectory = sessionDirectory, User = profile
            };
            var uploadFailed = false;

            // Disabled outputs, and outputs rejected by isStageSupported, are skipped without
            // counting as failures. With no outputs left, the commit succeeds and the session is
            // removed.
            foreach (var output in page.OutputDestinations.Where(y => y.Enabled && isStageSupported(y)))
            {
                try
                {
                    var executor = await _outputFactory.For(output);
                    await executor.Execute(page, output, outputContext, _logger, cancellationToken);
                }
                catch (Exception)
                {
                    // A failing executor marks the commit as failed, but the remaining outputs
                    // still run.
                    uploadFailed = true;
                }
            }

            // After any failure the session files stay in place. A failure while deleting the
            // directory is ignored and does not change the result.
            if (!uploadFailed)
            {
                try
                {
                    await removeSession(page, sessionId);
                }
                catch { }
            }

            return !uploadFailed;
        }

        /// <summary>
        /// Only file-system outputs are filtered: they are unsupported when the configuration is in
        /// Azure mode; every other output type is accepted.
        /// </summary>
        private bool isStageSupported(IUploadOutput stage)
        {
            if (stage is FileSystemUploadOutput)
            {
                if (_configurationService.IsAzureMode)
                {
                    return false;
                }

                return true;
            }

            return true;
        }

        private async Task removeSession(IUploadPage page, string sessionId)
        {
            var directory = getSessionDirectory(page, sessionId);
            directory.Delete(true);
        }

        /// <summary>
        /// An existing session causes an error unless skipIfExists is set, in which case it is
        /// reused. Id is the directory name and Created is the directory's UTC creation time.
        /// </summary>
        public async Task<IUploadSession> CreateSession(string pageId, string sessionName, bool skipIfExists = false)
        {
            var directoryInfo = getSessionDirectory(pageId, sessionName);

            if (directoryInfo.Exists && !skipIfExists)
            {
                throw new InvalidOperationException("Unable to create session, as one with the same name already exists");
            }

            directoryInfo.CreateIfNotExists();
            var session = new UploadSession()
                {Created = directoryInfo.CreationTimeUtc, Id = directoryInfo.Name, PageId = pageId};
            return session;
        }

        public async Task<IEnumerable<IUploadFile>> GetSessionFiles(string pageId, string sessionId)
        {
            var directory = getSessionDirectory(pageId, sessionId);

            if (!directory.Exists)
            {
                return null;
            }

            // Returns null, not an empty sequence, when the session is missing. The listing is
            // deferred, so the files are read only when the caller enumerates it.
            return directory.EnumerateFiles().Select(file => new UploadFile(file.Name, file.Length));
        }

        /// <summary>
        /// Returns false when there is nothing to delete; otherwise the directory and all its files
        /// are removed.
        /// </summary>
        public async Task<bool> DiscardSession(string pageId, string sessionId)
        {
            var directory = getSessionDirectory(pageId, sessionId);

            if (!directory.Exists)
            {
                return false;
            }

            directory.Delete(true);
            return true;
        }
    }
}
