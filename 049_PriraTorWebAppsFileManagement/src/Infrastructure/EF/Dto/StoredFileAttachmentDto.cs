#nullable disable

using System;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

/// <summary>
/// A subject or attachment blob of a stored file; Path is what IFileStore.ResolveFile takes.
/// </summary>
public class StoredFileAttachmentDto
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; }

    public string Path { get; set; }
}
