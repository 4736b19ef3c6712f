// Written for the build: one attachment blob of a stored file (FileStorageAttachments hands these out).
// The record keeps its name and the full path of its blob in the file store.
using System.IO.Abstractions;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

namespace PriraTor.WebApps.FileManagement;

internal class StoredFileAttachment : IAttachment
{
    private readonly StoredFileAttachmentDto _dto;
    private readonly IFileStore _fileStore;

    public StoredFileAttachment(StoredFileAttachmentDto dto, IFileStore fileStore)
    {
        _dto = dto;
        _fileStore = fileStore;
        Info = new StoredFileAttachmentInfo(this);
    }

    /// <summary>
    /// Adds a new, empty attachment to the stored file.
    /// </summary>
    public StoredFileAttachment(StoredFileDto file, string filename, IFileStore fileStore, Guid? id = null)
        : this(NewBlob(fileStore, filename, id), fileStore)
    {
        file.Attachments.Add(_dto);
    }

    internal static StoredFileAttachmentDto NewBlob(IFileStore fileStore, string filename, Guid? id = null)
    {
        var blob = fileStore.ResolveFile(fileStore.CreateFile());
        using (blob.Create())
        {
        }

        return new StoredFileAttachmentDto { Id = id ?? Guid.NewGuid(), Name = filename, Path = blob.FullName };
    }

    internal StoredFileAttachmentDto Dto => _dto;

    internal IFileInfo Blob => _fileStore.ResolveFile(_dto.Path);

    public IAttachmentInfo Info { get; }

    /// <summary>
    /// Opens the blob for reading and writing; the caller disposes the stream.
    /// </summary>
    public Stream Open() => Blob.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite);

    public async Task OverwriteFrom(Stream stream)
    {
        await using var target = Blob.Open(FileMode.Create, FileAccess.Write);
        await stream.CopyToAsync(target);
    }

    private class StoredFileAttachmentInfo : IAttachmentInfo
    {
        private readonly StoredFileAttachment _attachment;

        public StoredFileAttachmentInfo(StoredFileAttachment attachment)
        {
            _attachment = attachment;
        }

        public string Name
        {
            get => _attachment._dto.Name;
            set => _attachment._dto.Name = value;
        }

        public string Id => _attachment._dto.Id.ToString();

        public long Length => _attachment.Blob.Exists ? _attachment.Blob.Length : 0;
    }
}
