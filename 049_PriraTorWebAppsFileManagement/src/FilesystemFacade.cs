/*
 * Stores files through a repository: Create writes a new subject from a stream, ImportBundle
 * copies an upload to a temporary file and imports it as a bundle, and Update changes an existing
 * file. Each path ends with one repository Commit before returning the file's id.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Security.Principal;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Metadata;
using NodaTime;

namespace PriraTor.WebApps.FileManagement
{
    public class FilesystemFacade : IFilesystemFacade
    {
        private readonly IFileSystem _fileSystem;
        private readonly IFileStorageRepository _repository;

        public FilesystemFacade(IFileStorageRepository repository, IFileSystem fileSystem)
        {
            _repository = repository;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// The subject is created under its name before Open, and the write stream is disposed
        /// before Commit.
        /// </summary>
        public async Task<FileId> Create(Stream data, string name, IMetadataCollection metadata, IPrincipal user = null)
        {
            var file = _repository.Create(user, metadata);
            await file.Subject.Create(name);
            using (var fs = file.Subject.Open())
            {
                await data.CopyToAsync(fs);
            }
            file.Metadata = metadata;

            await _repository.Commit();
            return file.Id;
        }

        public async Task<FileId> ImportBundle(Stream data, IPrincipal user = null)
        {
            var tempFile = _fileSystem.Path.GetTempFileName();
            try
            {
                // This stream is disposed before IndexedBundle opens the same path, so the bundle
                // reads the fully copied data.
                using (var fs = System.IO.File.OpenWrite(tempFile))
                   await data.CopyToAsync(fs);
                IFile ewbFile;
                using (var bundle = new IndexedBundle(tempFile))
                {
                    ewbFile = await _repository.Import(bundle);
                }

                // User is null when no principal or identity is given.
                ewbFile.History.Add(new HistoryEvent
                {
                    Timestamp = SystemClock.Instance.GetCurrentInstant(),
                    Type = "PriraTor.WebApps.FileManagement.Import",
                    User = user?.Identity?.Name
                });


                await _repository.Commit();
                return ewbFile.Id;
            }
            finally
            {
                // Runs on success and on failure, so the temporary file is removed either way.
                System.IO.File.Delete(tempFile);
            }
        }

        public async Task<FileId> Update(FileId id, Stream subject = null, IMetadataCollection metadata = null, string name = null)
        {
            var file = _repository.Get(id);
            if (subject != null)
            {
                using (var fs = file.Subject.Open())
                {
                    await subject.CopyToAsync(fs);
                }
            }

            // A null argument leaves that part unchanged. Metadata is merged into the existing
            // collection rather than replacing it. Commit runs even when all three are null.
            if (metadata != null) file.Metadata.Merge(metadata);
            if (name != null) file.Subject.Name = name;
            await _repository.Commit();
            return file.Id;
        }
    }
}
