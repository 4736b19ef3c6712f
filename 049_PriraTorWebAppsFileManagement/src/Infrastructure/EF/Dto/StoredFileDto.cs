#nullable disable

using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

/// <summary>
/// One stored file. Deleted files keep their row until a clean truncates them; their blobs are
/// found through Subject, Attachments and Artefacts.
/// </summary>
public class StoredFileDto
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public DateTimeOffset Created { get; set; } = DateTimeOffset.UtcNow;

    public bool Deleted { get; set; }

    public DateTimeOffset? MarkedForDeletion { get; set; }

    public Guid? SubjectId { get; set; }

    public StoredFileAttachmentDto Subject { get; set; }

    public List<StoredFileAttachmentDto> Attachments { get; set; } = new List<StoredFileAttachmentDto>();

    public List<StoredFileArtefactDto> Artefacts { get; set; } = new List<StoredFileArtefactDto>();

    public List<StoredFileMetadataDto> Metadata { get; set; } = new List<StoredFileMetadataDto>();

    public List<StoredFileHistoryEventDto> History { get; set; } = new List<StoredFileHistoryEventDto>();
}
