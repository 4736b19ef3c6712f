/*
 * Form submissions are stored as ".ewb" indexed bundle files, one file per submission, in a folder
 * per page under the configured root. Create, Open, ForToken and Remove all resolve the page
 * through the page locator and then call getDirectory, which creates any missing root or page
 * folder, so even lookups can create folders. Create copies an incoming bundle into a new file
 * named after a fresh Guid and tags it with a "submissionToken" metadata item. Open and ForToken
 * wrap stored files in IndexedSubmissionWrapper, which passes bundle members through and reads the
 * token back from metadata.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Serilog;

namespace PriraTor.WebApps.Forms.Submissions;

public class FilesystemSubmissionService : ISubmissionService
{
    /// <summary>
    /// Folder that holds the per-page submission folders; getDirectory creates it on first use if
    /// it is missing.
    /// </summary>
    private readonly string _submissionRoot;
    private readonly IPageLocator _pageLocator;
    private readonly IFileSystem _fileSystem;
    private readonly ILogger _logger = Log.ForContext<FilesystemSubmissionService>();

    public FilesystemSubmissionService(string submissionRoot, IPageLocator pageLocator,
        IFileSystem fileSystem)
    {
        _submissionRoot = submissionRoot;
        _pageLocator = pageLocator;
        _fileSystem = fileSystem;
    }

    public async Task<Guid> Create(string pageId, IBundle bundle, string userId, CancellationToken cancellationToken)
    {
        // getPage returns null both for an unknown id and for a page that is not an IFormsPage.
        var page = getPage(pageId);
        if (page is null)
        {
            _logger.Warning("Could not find page {pageId}", pageId);
            throw new InvalidOperationException();
        }

        _logger.Debug("Found page {pageId}", pageId);

        var sessionLocation = getDirectory(page);

        _logger.Debug("Submission root {path}", sessionLocation.FullName);

        // This Guid is both the submission id returned to the caller and the file name, which is
        // how Open and Remove find the file again.
        var submissionId = Guid.NewGuid();

        _logger.Debug("Creating submission {submissionId}", submissionId);


        var filepath = _fileSystem.Path.Combine(sessionLocation.FullName, $"{submissionId}.ewb");
        // The import, the metadata item and the info edits all happen inside this block, before
        // the bundle is disposed.
        using (var ib = new IndexedBundle(filepath))
        {
            await ib.Import(bundle, cancellationToken);
            _logger.Debug("Session imported");

            // ForToken and the wrapper's Token look up the item by this "submissionToken" id.
            ib.Metadata.Add(new SingleMetadataItem("submissionToken", null, null));


            var ibInfo = ((IBundle)ib).Info;
            // The wrapper's PageId property returns CreatedBy, so it returns this fixed string.
            ibInfo.CreatedBy = "PriraTor.WebApps.Forms.Submission";
            ibInfo.CreatedByUser = userId;
        }

        _logger.Debug("Session imported to {path}", filepath);


        return submissionId;
    }

    /// <summary>
    /// An unknown page throws InvalidOperationException, while a missing file gives a null result;
    /// the returned wrapper owns the opened bundle and disposes it when it is disposed.
    /// </summary>
    public Task<ISubmission> Open(string pageId, Guid submissionId, CancellationToken cancellationToken)
    {
        var page = getPage(pageId);
        if (page is null)
        {
            _logger.Warning("Could not find page {pageId}", pageId);
            throw new InvalidOperationException();
        }

        _logger.Debug("Found page {pageId}", pageId);

        var sessionLocation = getDirectory(page);

        _logger.Debug("Submission root {path}", sessionLocation.FullName);

        // The exact file name is used as the search pattern, so there is at most one match.
        var sessionFile =
            sessionLocation.EnumerateFiles($"{submissionId}.ewb").FirstOrDefault();

        if (sessionFile == null)
        {
            _logger.Warning("Could not find submission {submissionId}", submissionId);
            return Task.FromResult<ISubmission>(null);
        }

        _logger.Debug("Returning indexed submission file {path}", sessionFile.FullName);

        return Task.FromResult<ISubmission>(new IndexedSubmissionWrapper(new IndexedBundle(sessionFile.FullName)));
    }


    /// <summary>
    /// Scans the page folder and opens each bundle in turn, returning the id of the first one whose
    /// token matches, or null when none does; files whose names do not parse as a Guid are skipped.
    /// </summary>
    public Task<Guid?> ForToken(string pageId, string token, CancellationToken cancellationToken)
    {
        var page = getPage(pageId);
        var folder = getDirectory(page);

        foreach (var bundle in folder.EnumerateFiles("*.ewb"))
        {
            // should be titled a guid
            if (Guid.TryParse(_fileSystem.Path.GetFileNameWithoutExtension(bundle.Name), out var id))
            {
                // The wrapper is disposed whether or not its token matches.
                using var bundleItem = new IndexedSubmissionWrapper(new IndexedBundle(bundle.FullName));

                // A null token matches the first bundle whose token item is missing or has a null
                // value, since Token returns null in both cases.
                if (bundleItem.Token == token)
                    return Task.FromResult<Guid?>(id);
            }
        }

        return Task.FromResult<Guid?>(null);
    }


    /// <summary>
    /// This looks for the "{id}.ewb" file; it returns false when
    /// none is found or the delete throws.
    /// </summary>
    public async Task<bool> Remove(string pageId, Guid sessionId)
    {
        var page = getPage(pageId);
        var pageLocation = getDirectory(page);
        var sessionDirectory = pageLocation.EnumerateFiles($"{sessionId}.ewb").FirstOrDefault();
        if (sessionDirectory is null)
        {
            return false;
        }
        try
        {
            // The delete runs on the thread pool; any exception it throws surfaces at the await
            // and is caught below.
            await Task.Run(() =>
            {
                sessionDirectory.Delete();
            });
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to remove session {sessionId}", sessionId);
            return false;
        }

        return true;
    }

    private IFormsPage getPage(string pageId)
    {
        // The as-cast turns a page of any other type into null.
        return _pageLocator.GetPage(pageId) as IFormsPage;
    }



    /// <summary>
    /// Creates the root first and then the page folder, which is named after the Id of
    /// page.GetBasePage() rather than the given page's own id.
    /// </summary>
    private IDirectoryInfo getDirectory(IFormsPage page)
    {
        var submissionsRoot = _fileSystem.DirectoryInfo.FromDirectoryName(_submissionRoot);
        if (!submissionsRoot.Exists)
        {
            submissionsRoot.Create();
        }

        var sessionLocation =
            _fileSystem.DirectoryInfo.FromDirectoryName(_fileSystem.Path.Combine(submissionsRoot.FullName,
                page.GetBasePage().Id));

        if (!sessionLocation.Exists)
        {
            sessionLocation.Create();
        }

        return sessionLocation;
    }


    /// <summary>
    /// Exposes a stored bundle as an ISubmission. Most members forward directly to the bundle, and
    /// disposing the wrapper disposes the bundle.
    /// </summary>
    public class IndexedSubmissionWrapper : ISubmission, IDisposable
    {
        private readonly IndexedBundle _submissionImplementation;

        public IndexedSubmissionWrapper(IndexedBundle indexedBundle)
        {
            _submissionImplementation = indexedBundle;
            // Id is built once, from Info.Id, when the wrapper is constructed.
            Id = new Guid(((IBundle)_submissionImplementation).Info.Id);
        }

        public IAttachmentCollection Attachments => ((IBundle)_submissionImplementation).Attachments;
        public IArtefactCollection Artefacts => _submissionImplementation.Artefacts;

        public IMetadataCollection Metadata
        {
            get => _submissionImplementation.Metadata;
            set => _submissionImplementation.Metadata = value;
        }

        public IBundleInfo Info => ((IBundle)_submissionImplementation).Info;
        public IHistory History => _submissionImplementation.History;
        public ISubjectFile Subject => _submissionImplementation.Subject;

        public void Dispose()
        {
            _submissionImplementation.Dispose();
        }

        public string PageId => ((IBundle)_submissionImplementation).Info.CreatedBy;

        /// <summary>
        /// Takes the first SingleMetadataItem with id "submissionToken"; if there is none, the
        /// result is null.
        /// </summary>
        public string Token => ((IBundle)_submissionImplementation).Metadata.OfType<SingleMetadataItem>()
            .FirstOrDefault(i => i.Id == "submissionToken")?.Value;

        public Guid Id { get; }
    }
}
