#nullable disable

using System;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

/// <summary>
/// A blob produced from a stored file; Path is what IFileStore.ResolveFile takes.
/// </summary>
public class StoredFileArtefactDto
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; }

    public string Path { get; set; }

    /// <summary>The artefact's type as the tool that made it set it (a preview, a thumbnail); null for none.</summary>
    public string Type { get; set; }

    public string Tool { get; set; }
}
