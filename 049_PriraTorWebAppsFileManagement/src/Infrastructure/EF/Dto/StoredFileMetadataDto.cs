#nullable disable

using System;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

/// <summary>
/// One serialised metadata item of a stored file, found by its Key.
/// </summary>
public class StoredFileMetadataDto
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Key { get; set; }

    public byte[] Value { get; set; }
}
