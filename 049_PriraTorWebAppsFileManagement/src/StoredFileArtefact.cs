// Written for the build: one artefact blob of a stored file (FileStorageArtefacts hands these out). The
// record keeps its name, the full path of its blob, and the type and tool it was made with; its
// description lives with the instance.
using System.IO.Abstractions;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using NodaTime;

namespace PriraTor.WebApps.FileManagement;

internal class StoredFileArtefact : IArtefact
{
    private readonly StoredFileArtefactDto _dto;
    private readonly IFileStore _fileStore;

    public StoredFileArtefact(StoredFileArtefactDto dto, IFileStore fileStore)
    {
        _dto = dto;
        _fileStore = fileStore;
        Info = new StoredFileArtefactInfo(this);
    }

    /// <summary>
    /// Adds a new, empty artefact to the stored file.
    /// </summary>
    public StoredFileArtefact(StoredFileDto file, string filename, IFileStore fileStore)
        : this(NewBlob(fileStore, filename), fileStore)
    {
        file.Artefacts.Add(_dto);
    }

    private static StoredFileArtefactDto NewBlob(IFileStore fileStore, string filename)
    {
        var blob = StoredFileAttachment.NewBlob(fileStore, filename);
        return new StoredFileArtefactDto { Id = blob.Id, Name = filename, Path = blob.Path };
    }

    private IFileInfo Blob => _fileStore.ResolveFile(_dto.Path);

    public IArtefactInfo Info { get; }

    public Stream Open() => Blob.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite);

    public async Task OverwriteFrom(Stream stream)
    {
        await using var target = Blob.Open(FileMode.Create, FileAccess.Write);
        await stream.CopyToAsync(target);
    }

    private class StoredFileArtefactInfo : IArtefactInfo
    {
        private readonly StoredFileArtefact _artefact;

        public StoredFileArtefactInfo(StoredFileArtefact artefact)
        {
            _artefact = artefact;
        }

        public string Id => _artefact._dto.Id.ToString();

        public string Name
        {
            get => _artefact._dto.Name;
            set => _artefact._dto.Name = value;
        }

        public string Description { get; set; }

        public Instant Generated => _artefact.Blob.Exists
            ? Instant.FromDateTimeUtc(_artefact.Blob.CreationTimeUtc)
            : default;

        // A type set by the tool that made the artefact (a thumbnail, a preview) is kept with the
        // record like Tool; otherwise the artefact's extension stands for its type.
        public string Type
        {
            get => _artefact._dto.Type ?? Path.GetExtension(_artefact._dto.Name);
            set => _artefact._dto.Type = value;
        }

        public string Tool
        {
            get => _artefact._dto.Tool;
            set => _artefact._dto.Tool = value;
        }

        public long Length => _artefact.Blob.Exists ? _artefact.Blob.Length : 0;
    }
}
