/*
 * Creates, imports and updates stored files through the file storage repository, and every method
 * finishes with a repository commit. Create writes a new subject from a stream. ImportBundle
 * spools the upload to a temporary file, reads it as an indexed bundle and records an import
 * history event. Update overwrites content, merges metadata or renames, acting only on the
 * arguments that are non-null.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Logging;
using NodaTime;
using System.IO;
using System.IO.Abstractions;
using System.Security.Principal;

namespace PriraTor.WebApps.Web.Helpers;

public class FileCreationFacade : IFileCreationFacade {
    private readonly IFileSystem _fileSystem;
    private readonly IFileStorageRepository _repository;
    private readonly ILogger<FileCreationFacade> _logger;

    public FileCreationFacade(IFileStorageRepository repository, IFileSystem fileSystem, ILogger<FileCreationFacade> logger) {
        _repository = repository;
        _fileSystem = fileSystem;
        _logger = logger;
    }

    public async Task<IFile> Create(Stream data, string name, IMetadataCollection metadata, IPrincipal user = null) {
        IFile file = _repository.Create(user, metadata);

        await file.Subject.Create(name, false);

        // The subject stream is closed before metadata is set and the commit runs.
        using (Stream fs = file.Subject.Open()) {
            await data.CopyToAsync(fs);
        }

        file.Metadata = metadata;

        await _repository.Commit();

        return file;
    }

    public async Task<IFile> ImportBundle(Stream data, IPrincipal user = null) {
        // The bundle is opened from a file path, so the incoming stream is first copied to a
        // temporary file. The finally block deletes that file whether the import succeeds or
        // throws.
        string tempFile = _fileSystem.Path.GetTempFileName();

        try {
            using (var fs = File.OpenWrite(tempFile)) {
                await data.CopyToAsync(fs);
            }

            IFile ewbFile;
            // The bundle is disposed before the history event and the commit, which releases the
            // temporary file before it is deleted.
            using (var bundle = new IndexedBundle(tempFile)) {
                ewbFile = await _repository.Import(bundle);
            }

            // User stays null when no principal is passed.
            ewbFile.History.Add(new HistoryEvent {
                Timestamp = SystemClock.Instance.GetCurrentInstant(),
                Type = "PriraTor.WebApps.FileManagement.Import",
                User = user?.GetUserId()
            });

            await _repository.Commit();

            return ewbFile;
        }
        finally {
            File.Delete(tempFile);
        }
    }

    public async Task<IFile> Update(
        FileId id,
        Stream subject = null,
        IMetadataCollection metadata = null,
        string name = null) {
        IFile file = _repository.Get(id);

        if (subject != null) {
            // Truncating first means shorter new content leaves no old bytes behind. For example,
            // a 10-byte file replaced with 4 bytes ends at 4 bytes.
            await using Stream fs = file.Subject.Open();
            fs.SetLength(0);
            await subject.CopyToAsync(fs);
        }

        if (metadata != null) {
            // The new metadata is merged into the existing collection rather than assigned over
            // it.
            file.Metadata.Merge(metadata);
        }

        if (name != null) {
            file.Subject.Name = name;
        }

        await _repository.Commit();

        return file;
    }
}
