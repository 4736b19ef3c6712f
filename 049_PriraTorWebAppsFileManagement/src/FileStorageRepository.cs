// Written for the build: the file-storage repository that the web app registers for IFileStorageRepository
// (089 FilesModule). Stored files are rows of the file-management database (FileStorageContext) with their
// blobs in the file store; changes are saved by Commit, or at once by the delete, mark, restore and rename
// calls.
using System.Security.Principal;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Metadata;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.FileManagement;

/// <summary>
/// Reads wrap StoredFileDto rows loaded through Query in File objects, while the flag updates load
/// the bare row through FindDto. Every call shares the one context, so any SaveChangesAsync here
/// also writes whatever else is pending in it, such as a file from Create or Import that was not
/// yet committed.
/// </summary>
public class FileStorageRepository : IFileStorageRepository
{
    private readonly FileStorageContext _context;
    private readonly IFileStore _fileStore;

    public FileStorageRepository(FileStorageContext context, IFileStore fileStore)
    {
        _context = context;
        _fileStore = fileStore;
    }

    public IFile Create(IPrincipal? user = null, IMetadataCollection? metadata = null)
    {
        // User and metadata go straight to File.Create; nothing reaches the database until a save
        // on this context.
        return File.Create(_context, _fileStore, user, metadata);
    }

    /// <summary>
    /// A missing id gives null.
    /// </summary>
    public IFile Get(Guid id)
    {
        // Every navigation is loaded, and neither Deleted nor MarkedForDeletion is filtered, so a
        // deleted file is still returned.
        var dto = Query(FileDetailInclusions.All).FirstOrDefault(f => f.Id == id);
        return dto is null ? null : new File(dto, _fileStore);
    }

    public async Task<IFile[]> Get(Guid[] ids, bool NoTracking = false)
    {
        var query = Query(FileDetailInclusions.All);
        // With NoTracking the returned files are detached from the context, so changes made to
        // them are not written by Commit or by the other saves.
        if (NoTracking) query = query.AsNoTracking();
        // Ids with no row are simply absent; the array follows the query's order, not the order of
        // ids.
        var dtos = await query.Where(f => ids.Contains(f.Id)).ToArrayAsync();
        return dtos.Select(dto => (IFile)new File(dto, _fileStore)).ToArray();
    }

    public async Task<IEnumerable<IFile>> Get(Guid[] ids, FileDetailInclusions inclusions = null, CancellationToken cancellationToken = default)
    {
        // A null inclusions means all of them; the loaded rows are tracked and the token reaches
        // the query.
        var dtos = await Query(inclusions ?? FileDetailInclusions.All)
            .Where(f => ids.Contains(f.Id))
            .ToListAsync(cancellationToken);
        return dtos.Select(dto => (IFile)new File(dto, _fileStore)).ToList();
    }

    public Task Commit() => _context.SaveChangesAsync();

    /// <summary>
    /// The row stays, marked deleted, until a clean removes it and its blobs.
    /// </summary>
    public async Task Delete(Guid fileId, CancellationToken cancellationToken)
    {
        // FindDto throws InvalidOperationException for an unknown id, and loads the row without
        // navigations, as only a flag changes.
        var dto = await FindDto(fileId, cancellationToken);
        dto.Deleted = true;
        await _context.SaveChangesAsync(cancellationToken);
    }

    public async Task MarkForDeletion(Guid fileId, CancellationToken cancellationToken)
    {
        var dto = await FindDto(fileId, cancellationToken);
        // The mark is the current UTC time; Restore clears it again.
        dto.MarkedForDeletion = DateTimeOffset.UtcNow;
        await _context.SaveChangesAsync(cancellationToken);
    }

    public async Task Restore(Guid fileId, CancellationToken cancellationToken)
    {
        var dto = await FindDto(fileId, cancellationToken);
        // Only the mark is cleared; a row already flagged Deleted stays deleted.
        dto.MarkedForDeletion = null;
        await _context.SaveChangesAsync(cancellationToken);
    }

    public async Task RenameFile(Guid fileId, string newName)
    {
        // Get returns a tracked file, which is what lets the save below write the new name.
        var file = Get(fileId) ?? throw new InvalidOperationException($"File {fileId} not found");
        file.Subject.Name = newName;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Copies the bundle into a new stored file: subject, attachments (keeping their ids), artefacts,
    /// metadata and history. Saved on the next Commit.
    /// </summary>
    public Task<IFile> Import(IBundle bundle) => Import(bundle, keepAttachmentIds: true);

    /// <summary>
    /// A copy within this database takes new attachment ids, as the source's rows keep theirs.
    /// </summary>
    private async Task<IFile> Import(IBundle bundle, bool keepAttachmentIds)
    {
        // The copy starts with no user and no metadata; the bundle's metadata is assigned further
        // down.
        var file = File.Create(_context, _fileStore);

        var subject = bundle.Subject;
        // A bundle whose subject has no file gives a copy with no subject at all.
        if (subject.File != null)
        {
            await file.Subject.Create(subject.Name);
            // The using declarations close both streams at the end of this block, before any
            // attachment is copied.
            using var source = subject.Open();
            using var target = file.Subject.Open();
            await source.CopyToAsync(target);
        }

        foreach (var attachment in bundle.Attachments)
        {
            var copy = ((IBundle)file).Attachments.Create(attachment.Info.Name,
                keepAttachmentIds && Guid.TryParse(attachment.Info.Id, out var id) ? id : null);
            using var source = attachment.Open();
            await copy.OverwriteFrom(source);
        }

        foreach (var artefact in bundle.Artefacts)
        {
            // Artefacts take their name, description and tool, but never their id.
            var copy = ((IBundle)file).Artefacts.Create(artefact.Info.Name);
            copy.Info.Description = artefact.Info.Description;
            copy.Info.Tool = artefact.Info.Tool;
            using var source = artefact.Open();
            await copy.OverwriteFrom(source);
        }

        file.Metadata = bundle.Metadata;

        // History events are added in the bundle's order.
        foreach (var @event in bundle.History)
            ((IBundle)file).History.Add(@event);

        return file;
    }

    public IEnumerable<IFile> Find(string filename)
    {
        // Only undeleted files with a subject of exactly this name match; files marked for
        // deletion are still found.
        return Query(FileDetailInclusions.All)
            .Where(f => !f.Deleted && f.Subject != null && f.Subject.Name == filename)
            .ToList()
            .Select(dto => (IFile)new File(dto, _fileStore));
    }

    public async Task<IFile> Copy(Guid fileId, IMetadataCollection? metadata = null)
    {
        // Get does not skip deleted files, so a deleted file can be copied too.
        var source = Get(fileId) ?? throw new InvalidOperationException($"File {fileId} not found");
        var copy = await Import(source, keepAttachmentIds: false);
        // Given metadata replaces what Import copied; the copy is written only by a later save on
        // this context.
        if (metadata != null)
            copy.Metadata = metadata;
        return copy;
    }

    private IQueryable<StoredFileDto> Query(FileDetailInclusions inclusions)
    {
        IQueryable<StoredFileDto> query = _context.Files;
        // A false flag leaves that collection unloaded on the returned rows.
        if (inclusions.Attachments) query = query.Include(f => f.Attachments);
        if (inclusions.Artefacts) query = query.Include(f => f.Artefacts);
        if (inclusions.Metadata) query = query.Include(f => f.Metadata);
        if (inclusions.History) query = query.Include(f => f.History);
        return query;
    }

    private async Task<StoredFileDto> FindDto(Guid fileId, CancellationToken cancellationToken)
    {
        return await _context.Files.FirstOrDefaultAsync(f => f.Id == fileId, cancellationToken)
               ?? throw new InvalidOperationException($"File {fileId} not found");
    }
}
