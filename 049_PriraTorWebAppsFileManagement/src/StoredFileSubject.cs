// Written for the build: the subject (main content) of a stored file. It is the record's Subject blob,
// created on demand through Create and read or written through Open.
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using NodaTime;

namespace PriraTor.WebApps.FileManagement;

internal class StoredFileSubject : ISubjectFile
{
    private readonly StoredFileDto _dto;
    private readonly IFileStore _fileStore;

    public StoredFileSubject(StoredFileDto dto, IFileStore fileStore)
    {
        _dto = dto;
        _fileStore = fileStore;
    }

    private StoredFileAttachment? Attachment => _dto.Subject is null ? null : new StoredFileAttachment(_dto.Subject, _fileStore);

    public string Name
    {
        get => _dto.Subject?.Name;
        set => (_dto.Subject ?? throw new InvalidOperationException("The file has no subject")).Name = value;
    }

    public IAttachment File => Attachment;

    public Guid? AttachmentId => _dto.SubjectId ?? _dto.Subject?.Id;

    public long Length => Attachment?.Info.Length ?? 0;

    public Instant Created => Instant.FromDateTimeOffset(_dto.Created);

    public Instant Modified => Attachment is { Blob.Exists: true } attachment
        ? Instant.FromDateTimeUtc(attachment.Blob.LastWriteTimeUtc)
        : Created;

    public bool Exists => Attachment?.Blob.Exists ?? false;

    /// <summary>
    /// Gives the file a new, empty subject; an existing subject is only replaced when overwrite is set.
    /// </summary>
    public Task Create(string name, bool overwrite = false)
    {
        if (_dto.Subject is not null && !overwrite)
            throw new InvalidOperationException("The file already has a subject");

        _dto.Subject = StoredFileAttachment.NewBlob(_fileStore, name);
        _dto.SubjectId = _dto.Subject.Id;
        return Task.CompletedTask;
    }

    public Stream Open() => (Attachment ?? throw new InvalidOperationException("The file has no subject")).Open();
}
