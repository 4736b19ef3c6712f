/*
 * Stores form-filling sessions on the file system in one folder per page id under the base
 * directory, and within it one folder per session id. Each session folder holds an info.xml index
 * and one file per uploaded attachment, named by the attachment id. A session starts empty, from a
 * template's metadata, or from a stored form, where it either links to that form or gets copies of
 * its attachments. Reads combine the index with the linked form, so an attachment comes from the
 * session folder when the file is there and from form storage otherwise. A per-session lock covers
 * each index read and write, and uploads hold a second per-session lock around their whole
 * read-modify-write of the index. Persist writes the session's metadata and attachment changes
 * into form storage and then links the session to that form.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Sessions.Serialization;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.Util.Enumerable;
using PriraTor.WebApps.Util.FileSystem;

namespace PriraTor.WebApps.Forms.Sessions;

public class DirectSessionService : ISessionService
{
    /// <summary>
    /// Read-only view over a loaded index. Every property except Attachments reads straight through
    /// to the SessionInfo, and Attachments holds the list already built by getAttachments.
    /// </summary>
    private class FormSession(SessionInfo info, IEnumerable<ISessionAttachment> attachments) : IFormSession
    {
        public Guid Id => info.Id;
        public Guid? FormId => info.FormId;
        public string? PageId => info.PageId;
        public IEnumerable<ISessionAttachment> Attachments { get; } = attachments;
        public IReadOnlyMetadataCollection? Metadata => info.Metadata;
        public DateTimeOffset Created => info.Created;
        public DateTimeOffset Modified => info.Modified;
    }

    /// <summary>
    /// Attachment as handed to callers. Length comes either from the stored form or from the local
    /// file.
    /// </summary>
    internal class SessionAttachment(Guid id, string name, long length) : ISessionAttachment
    {
        public Guid Id { get; } = id;
        public string Name { get; } = name;
        public long Length { get; } = length;
    }

    /// <summary>
    /// Reads and writes info.xml. saveSession and getIndexFile share this one instance.
    /// </summary>
    private readonly ITypeReader<SessionInfo> _writer = new XmlSessionReader();
    /// <summary>
    /// Static, so every service instance shares the same per-session upload locks.
    /// </summary>
    private static UploadLockProvider _uploadLockProvider = new();
    private readonly IDirectoryInfo _baseDir;
    private readonly IFileSystem _fileSystem;
    private readonly IFormStorageRepository _formStorage;
    private readonly IFormTemplateService _formTemplateService;
    /// <summary>
    /// Static like the upload locks. It guards each single read or write of a session's info.xml.
    /// </summary>
    private static SessionFileLockProvider _sessionLockProvider = new();

    public DirectSessionService(IDirectoryInfo baseDir, IFormStorageRepository formStorage, IFileSystem fileSystem, IFormTemplateService formTemplateService)
    {
        _baseDir = baseDir;
        _formStorage = formStorage;
        _fileSystem = fileSystem;
        _formTemplateService = formTemplateService;
    }

    public async Task<Guid> CreateFromForm(Guid formId, string pageId, CancellationToken cancellationToken, bool cloneFromForm = false)
    {
        // The form must exist in storage for this page. A missing form throws before any session
        // folder is created.
        IForm? form = await _formStorage.GetForm(formId, pageId, cancellationToken);
        if (form == null)
        {
            throw new InvalidOperationException("Form data does not exist");
        }
        SessionInfo session = new()
        {
            Id = Guid.NewGuid(),
            Created = DateTimeOffset.UtcNow,
            PageId = pageId,
        };
        // In linked mode the session points at the form and lists its attachments as entries, so
        // reads fall back to form storage. In cloned mode FormId stays empty and the bytes are
        // copied below instead.
        if(!cloneFromForm)
        {
            session.FormId = formId;
            foreach (IFormAttachment a in form.Attachments)
            {
                session.Attachments.Add(new SessionFile
                {
                    Id = a.Id,
                    Name = a.Name,
                    Deleted = false
                });
            }
        }
        session.Metadata = form.Metadata;
        // Saved before any attachments are copied, because AddAttachment reads this index file
        // back and needs it to exist.
        await saveSession(session);

        if (cloneFromForm)
        {

            foreach (IFormAttachment attachment in form.Attachments)
            {
                using var ms = new MemoryStream();
                await _formStorage.GetAttachmentData(formId, attachment.Id, ms, pageId, cancellationToken);
                // Rewinds the buffer that was just filled, so that AddAttachment copies it from
                // the start.
                ms.Position = 0;
                // Passing the form's attachment id keeps the same id on the copy.
                await AddAttachment(session.Id, attachment.Name, ms, pageId, cancellationToken, attachment.Id);
            }
        }

        return session.Id;
    }

    private async Task saveSession(SessionInfo session)
    {
        // Makes sure baseDir/pageId/sessionId exists so the index can be written. The folder is
        // created before the lock is taken.
        IDirectoryInfo sessionDir = getOrCreateSessionDir(session.Id, session.PageId);

        try
        {
            await _sessionLockProvider.WaitAsync(session.Id);

            // Set on every save. Truncate uses this value to judge a session's age.
            session.Modified = DateTimeOffset.UtcNow;
            await Task.Run(() =>
                           {
                               string path = getOrCreateBaseDir(session.PageId)
                                   .FileSystem.Path.Combine(sessionDir.FullName, "info.xml");
                               // FileMode.Truncate below needs an existing file, so the first save
                               // creates an empty one. After that, truncating drops any longer
                               // content from earlier saves.
                               if (!_fileSystem.File.Exists(path))
                               {
                                   _fileSystem.File.Create(path)
                                              .Dispose();
                               }

                               using Stream fs = _fileSystem.FileStream.Create(path, FileMode.Truncate);
                               _writer.Write(session, fs);
                           });
        }
        finally
        {
            // Released in finally, so a failed write does not leave the session locked against
            // later reads.
            _sessionLockProvider.Release(session.Id);
        }
    }

    private IDirectoryInfo getOrCreateSessionDir(Guid session, string pageId)
    {
        // getSessionDir never creates the folder, so it is created here, and only when it is
        // missing.
        IDirectoryInfo? dir = getSessionDir(session, pageId);
        if (dir == null || !dir.Exists)
        {
            dir = createSessionDir(session, pageId);
        }

        return dir;
    }

    private IDirectoryInfo createSessionDir(Guid session, string? pageId)
    {
        return getOrCreateBaseDir(pageId)
            .CreateSubdirectory(session.ToString());
    }

    private IDirectoryInfo getSessionDir(Guid sessionId, string? pageId)
    {
        // Reading a session does not create its folder. The returned directory is never null, so
        // callers check Exists to detect unknown ids.
        IDirectoryInfo dir = _fileSystem.DirectoryInfo.FromDirectoryName(Path.Combine(getOrCreateBaseDir(pageId)
                                                                                 .FullName,
                                                                             sessionId.ToString()));
        return dir;
    }

    /// <summary>
    /// Whatever page id is passed in, only a folder inside the base directory is returned.
    /// </summary>
    private IDirectoryInfo getOrCreateBaseDir(string pageId)
    {
        if (_baseDir.Exists == false)
        {
            _baseDir.Create();
        }

        // Both paths are made absolute and the base loses any trailing separator, so the prefix
        // test compares like with like.
        string basePath = _fileSystem.Path.TrimEndingDirectorySeparator(_fileSystem.Path.GetFullPath(_baseDir.FullName));
        string pagePath = _fileSystem.Path.GetFullPath(_fileSystem.Path.Combine(basePath, pageId));
        // The page folder must sit strictly below the base. With base /data, page a gives /data/a
        // and passes, ../x gives /x and fails, and an empty id resolves to /data itself and also
        // fails.
        if (!pagePath.StartsWith(basePath + _fileSystem.Path.DirectorySeparatorChar, StringComparison.Ordinal) &&
            !pagePath.StartsWith(basePath + _fileSystem.Path.AltDirectorySeparatorChar, StringComparison.Ordinal))
        {
            throw new ArgumentException("Invalid page id", nameof(pageId));
        }

        // CreateSubdirectory also succeeds when the folder already exists, so every access can go
        // through here.
        return _baseDir.CreateSubdirectory(pageId);
    }

    public async Task<Guid> CreateNew(string? pageId, CancellationToken cancellationToken, Guid? templateId = null)
    {
        SessionInfo session = new()
        {
            Id = Guid.NewGuid(),
            PageId = pageId,
            Created = DateTimeOffset.UtcNow,
        };
        // Only the template's metadata is copied. The new session has no FormId and no
        // attachments.
        if (templateId != null)
        {
            IForm? template = await loadTemplate(pageId, templateId.Value);
            session.Metadata = template.Metadata;
        }

        await saveSession(session);
        return session.Id;
    }

    private async Task<IForm> loadTemplate(string pageId, Guid templateId)
    {
        // Wraps the template in a short-lived form object. CreateNew uses only its metadata.
        FormTemplate template = await _formTemplateService.LoadTemplate(pageId, templateId);
        return new Forms.Form
        {
            Id = templateId, PageId = pageId, Metadata = template.Metadata, Created = DateTimeOffset.UtcNow,
            Modified = DateTimeOffset.UtcNow
        };
    }

    public Task<bool> Delete(Guid sessionId, string? pageId, CancellationToken cancellationToken)
    {
        IDirectoryInfo? sessionDir = getSessionDir(sessionId, pageId);
        // Makes up to five attempts and sleeps 1, 2, 3, 4 and then 5 seconds after each failure. A
        // folder that stays locked throws after about 15 seconds of waiting, and the sleeps block
        // the calling thread.
        for (int i = 1; i <= 5; i++)
        {
            try
            {
                if (sessionDir != null && sessionDir.Exists)
                {
                    sessionDir.Delete(true);
                }
            }
            catch
            {
                Thread.Sleep(i * 1000);
                if (i == 5)
                {
                    throw new IOException("Unable to delete session");
                }
                continue;
            }

            // Reached after a successful delete or when the folder was already gone, and both
            // cases report true.
            break;
        }
        return Task.FromResult(true);
    }
        
    public async Task<Guid[]> Truncate(TimeSpan age, string pageId, CancellationToken cancellationToken = default)
    {
        // Turns an age into a cutoff. With an age of two hours at 12:00 UTC, sessions last
        // modified before 10:00 are removed.
        return await Truncate(DateTimeOffset.UtcNow - age, pageId, cancellationToken);
    }

    public async Task<Guid[]> Truncate(DateTimeOffset  oldest, string? pageId, CancellationToken cancellationToken = default)
    {
        List<Guid> removed = new();
        foreach (IFormSession session in await GetSessions(pageId, cancellationToken))
        {
            // Compares the page id stored in each index with the requested one, ignoring case.
            if(pageId != null && !String.Equals(session.PageId, pageId, StringComparison.InvariantCultureIgnoreCase))
                continue;

            // A session modified exactly at the cutoff is kept. Only strictly older sessions are
            // removed.
            if(session.Modified >= oldest)
                continue;

            await Delete(session.Id, session.PageId, cancellationToken);
            removed.Add(session.Id);
        }

        return removed.ToArray();
    }

    public async Task<IEnumerable<IFormSession>> GetSessions(string? pageId, CancellationToken cancellationToken = default)
    {
        // Folder names that are not GUIDs map to Guid.Empty and are dropped, so stray folders are
        // ignored.
        IEnumerable<Guid> sessions = getOrCreateBaseDir(pageId)
            .EnumerateDirectories().Select(dir => Guid.TryParse(dir.Name, out Guid g) ? g : Guid.Empty)
            .Where(s => s != Guid.Empty);
        List<IFormSession> formSessions = new();
        foreach (Guid sessionId in sessions)
        {
            if(sessionId == Guid.Empty)
                continue;
            // Null when the folder has no info.xml. Such folders are skipped rather than failing
            // the whole listing.
            IFormSession? formSession = await GetSession(sessionId, pageId, cancellationToken);
            if (formSession != null)
                formSessions.Add(formSession);
        }

        return formSessions;
    }

    public async Task<IFormSession?> GetSession(Guid id, string? pageId, CancellationToken cancellationToken = default)
    {
        SessionInfo? info = await getIndexFile(id, pageId, cancellationToken);
        if (info == null)
            return null;
        IForm? form = null;
        // A linked session also loads its form, so the form's attachments can be merged in.
        if (info.FormId.HasValue)
        {
            form = await _formStorage.GetForm(info.FormId.Value, pageId, cancellationToken);
        }

        IEnumerable<ISessionAttachment> attachments = getAttachments(info, form);

        return new FormSession(info, attachments);
    }

    /// <summary>
    /// With no linked form, returns the non-deleted session entries, with lengths read from the
    /// local files. With a form, it takes the union of ids and decides per id: an id only on the
    /// form gives the form's entry; an id on both and not deleted gives the form's name and length;
    /// an id only in the session and not deleted gives the local file; any deleted entry is
    /// dropped. For example, a form with A and B, plus session entries A, B (deleted) and C, gives
    /// A from the form and C from disk.
    /// </summary>
    private IEnumerable<ISessionAttachment> getAttachments(SessionInfo info, IForm? existing)
    {
        if (existing == null)
        {
            return info.Attachments
                       .Where(a => !a.Deleted)
                       .Select(a => new SessionAttachment(a.Id, a.Name,
                                                          getAttachmentLength(info.Id, a.Id, info.PageId)));
        }

        return info.Attachments
                   .Select(a => a.Id)
                   .Concat(existing.Attachments.Select(a => a.Id)).Distinct().Select(i =>
                   {
                       IFormAttachment? existingFile = existing.Attachments.FirstOrDefault(a => a.Id == i);
                       SessionFile? sessionFile = info.Attachments.FirstOrDefault(a => a.Id == i);
                       if (sessionFile == null)
                       {
                           return existingFile == null
                               ? null
                               : new SessionAttachment(existingFile.Id, existingFile.Name, existingFile.Length);
                       }

                       // A session entry whose id the form already holds keeps the form's name and
                       // length.
                       if (existingFile != null && !sessionFile.Deleted)
                       {
                           return new SessionAttachment(existingFile.Id, existingFile.Name, existingFile.Length);
                       }

                       if (existingFile == null && !sessionFile.Deleted)
                       {
                           return new SessionAttachment(sessionFile.Id, sessionFile.Name,
                                                        getAttachmentLength(info.Id, sessionFile.Id,
                                                                            info.PageId)
                           );
                       }

                       return null;
                   })
                   .NonNull();
    }

    /// <summary>
    /// Zero when the local file is absent, for example when an entry's bytes are only in form
    /// storage.
    /// </summary>
    private long getAttachmentLength(Guid sessionId, Guid attachmentId, string? pageId)
    {
        IFileInfo? fi = getLocalAttachment(sessionId, attachmentId, pageId);
        if (fi != null && fi.Exists)
        {
            return fi.Length;
        }

        return 0;
    }

    private async Task<SessionInfo?> getIndexFile(Guid id, string? pageId, CancellationToken cancellationToken)
    {
        try
        {
            // Taken before the folder is checked, so a read cannot see info.xml while saveSession
            // is truncating and rewriting it.
            await _sessionLockProvider.WaitAsync(id);
            IDirectoryInfo dir = getSessionDir(id, pageId);
            if (dir == null || !dir.Exists)
                return null;
            // Null when the folder exists but no index has been written yet.
            IFileInfo? indexFile = dir.EnumerateFiles("info.xml").SingleOrDefault();
            if (indexFile == null)
                return null;
            using Stream fs = indexFile.OpenRead();
            return _writer.Read(fs);
        }
        finally
        {
            _sessionLockProvider.Release(id);
        }
    }

    public async Task<Guid> AddAttachment(Guid sessionId, string name, Stream source, string pageId,
        CancellationToken cancellationToken = default, Guid? attachmentIdOverride = null)
    {
        // Held across the copy, the index read and the save, so two uploads to the same session
        // cannot both read the index and overwrite each other's new entry. It is a different
        // semaphore from the session lock that getIndexFile and saveSession take inside, so this
        // nesting does not block itself.
        await _uploadLockProvider.WaitAsync(sessionId);

        try
        {
            // The session must already exist, because this call does not create its folder.
            IDirectoryInfo sessionDir = getSessionDir(sessionId, pageId);

            // CreateFromForm passes the form's attachment id here. Other callers get a fresh id.
            Guid attachmentId = attachmentIdOverride ?? Guid.NewGuid();
            using (Stream fs = sessionDir.CreateFile(attachmentId.ToString(), false)
                                           .Open(FileMode.Truncate))
            {
                await source.CopyToAsync(fs);
            }

            // Read after the bytes are on disk, so the index only names files that have been fully
            // written.
            SessionInfo index = await getIndexFile(sessionId, pageId, cancellationToken);

            index.Attachments.Add(new SessionFile
            {
                Id = attachmentId,
                Name = name,
            });

            await saveSession(index);
            return attachmentId;
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            // Released in finally, so a failed upload still frees the session for the next upload.
            _uploadLockProvider.Release(sessionId);
        }
    }

    public async Task<bool> RemoveAttachment(Guid sessionId, Guid attachmentId, string pageId,
        CancellationToken cancellationToken = default)
    {
        IDirectoryInfo? sessionDir = getSessionDir(sessionId, pageId);
        if (sessionDir == null || !sessionDir.Exists)
            return false;

        SessionInfo index = await getIndexFile(sessionId, pageId, cancellationToken);

        // Only marks the entry as deleted: the local file stays, and listings stop showing it. The
        // id must already be in the index, or the null-forgiving access throws.
        index.Attachments.FirstOrDefault(file => file.Id == attachmentId)!.Deleted = true;

        await saveSession(index);

        return true;
    }

    public async Task<bool> ReadAttachment(Guid sessionId, Guid attachmentId, Stream target, string pageId,
        CancellationToken cancellationToken = default)
    {
        IDirectoryInfo? sessionDir = getSessionDir(sessionId, pageId);
        if (sessionDir == null || !sessionDir.Exists)
            return false;

        SessionInfo index = await getIndexFile(sessionId, pageId, cancellationToken);

        SessionFile? file = index.Attachments.FirstOrDefault(file => file.Id == attachmentId);
        if (file == null)
            return false;

        // A local file takes priority over the linked form, so an upload in this session hides
        // stored data that has the same id.
        if (localFileExists(sessionId, attachmentId, pageId))
        {
            return await readLocal(sessionId, attachmentId, target, pageId, cancellationToken);
        }

        // Falls back to form storage only for linked sessions.
        return index.FormId.HasValue &&
               await readStoredFile(index.FormId.Value, file.Id, target, pageId, cancellationToken);
    }

    private async Task<bool> readLocal(Guid sessionId, Guid attachmentId, Stream stream, string pageId,
        CancellationToken cancellationToken = default)
    {
        IFileInfo? fi = getLocalAttachment(sessionId, attachmentId, pageId);
        if (fi == null)
            return false;
        using Stream fs = fi.OpenRead();
        // Copies in 4096-byte chunks and honours cancellation.
        await fs.CopyToAsync(stream, 4096, cancellationToken);

        return true;
    }

    private IFileInfo? getLocalAttachment(Guid sessionId, Guid attachmentId, string? pageId)
    {
        // Attachment files are named after the id's string form. Returns null when no file has
        // that name.
        return getSessionDir(sessionId, pageId)
            .EnumerateFiles(attachmentId.ToString())
            .FirstOrDefault();
    }

    private async Task<bool> readStoredFile(Guid formId, Guid attachmentId, Stream target, string? pageId,
        CancellationToken cancellationToken = default)
    {
        IForm? sourceForm = await _formStorage.GetForm(formId, pageId, cancellationToken);
        if (sourceForm == null)
            return false;
        // Checks that the form really holds this id before asking storage for its bytes.
        if (sourceForm.Attachments.All(a => a.Id != attachmentId))
            return false;
        await _formStorage.GetAttachmentData(formId, attachmentId, target, pageId, cancellationToken);
        return true;
    }

    private bool localFileExists(Guid sessionId, Guid attachmentId, string? pageId)
    {
        return getSessionDir(sessionId, pageId)
            .EnumerateFiles(attachmentId.ToString()).Any();
    }

    public async Task UpdateMetadata(Guid sessionId, IMetadataCollection metadata, string? pageId,
        CancellationToken cancellationToken)
    {
        SessionInfo index = await getIndexFile(sessionId, pageId, cancellationToken);
        // Replaces the whole metadata collection instead of merging it with the earlier values.
        index.Metadata = metadata;
        await saveSession(index);
    }

    public async Task Persist(Guid sessionId, Guid formId, string? pageId, CancellationToken cancellationToken)
    {
        SessionInfo session = await getIndexFile(sessionId, pageId, cancellationToken);
        // Creates a form with the given id when storage does not have one yet.
        IForm? form = await _formStorage.GetForm(formId, pageId, cancellationToken) ?? await _formStorage.CreateForm(formId, pageId,cancellationToken);

        // Session values are merged onto a deep copy of the form's metadata, not onto the live
        // collection.
        form.Metadata = form.Metadata.CloneDeep().Merge(session.Metadata);
        foreach (SessionFile attachment in session.Attachments)
        {
            // Ids already present on the form are skipped unless marked deleted, so re-uploads
            // do nothing here while deletion marks remove the stored file.
            if (form.Attachments.Any(a => a.Id == attachment.Id) && !attachment.Deleted)
                continue;

            // A deleted entry removes the stored attachment from the form and uploads nothing.
            if (attachment.Deleted && session.Attachments.Any(a => attachment.Id == a.Id))
            {
                await _formStorage.DeleteAttachment(formId, attachment.Id, pageId, cancellationToken);
                continue;
            }

            // Any entry that reaches this point is new to the form, so its bytes must be in the
            // session folder.
            IFileInfo fi = getLocalAttachment(sessionId, attachment.Id, pageId)!;
            using Stream fs = fi.OpenRead();
            await _formStorage.AddAttachment(attachment.Id, formId, attachment.Name, fs, pageId, cancellationToken);
        }

        // The form is updated and committed before the session is linked, so FormId is saved only
        // for a form that was written.
        await _formStorage.UpdateForm(form, cancellationToken);
        await _formStorage.Commit();
        // From here on, reads merge this form's attachments with the session's own entries.
        session.FormId = formId;
        await saveSession(session);
    }

    private class UploadLockProvider
    {
        /// <summary>
        /// Static, with one semaphore per session id, created with a single slot the first time
        /// that id is used.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, SemaphoreSlim> lockDictionary = new();

        public async Task WaitAsync(Guid sessionId)
        {
            await lockDictionary.GetOrAdd(sessionId, new SemaphoreSlim(1, 1))
                                .WaitAsync();
        }

        /// <summary>
        /// Releases only a semaphore that WaitAsync created, so releasing an unknown id does
        /// nothing.
        /// </summary>
        public void Release(Guid sessionId)
        {
            if (lockDictionary.TryGetValue(sessionId, out SemaphoreSlim? value))
            {
                value.Release();
            }
        }
    }

    private class SessionFileLockProvider
    {
        /// <summary>
        /// Separate from the upload locks, so a thread that holds an upload lock can still take
        /// this one.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, SemaphoreSlim> lockDictionary = new();

        public async Task WaitAsync(Guid sessionId)
        {
            await lockDictionary.GetOrAdd(sessionId, new SemaphoreSlim(1, 1))
                                .WaitAsync();
        }

        /// <summary>
        /// Releasing an id that was never waited on does nothing.
        /// </summary>
        public void Release(Guid sessionId)
        {
            if (lockDictionary.TryGetValue(sessionId, out SemaphoreSlim? value))
            {
                value.Release();
            }
        }
    }
}
