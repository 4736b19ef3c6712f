/*
 * Artefact description record: a new instance gets a fresh id of 32 hex digits ("N" format) and
 * the current instant, while the copy constructor takes name, description, timestamp, type and
 * tool but keeps its own new id.
 */
using System;
using PriraTor.WebApps.Bundle;
using NodaTime;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive.Index;

internal class ArtefactInfo : IArtefactInfo
{
    public string Id { get; internal set; } = Guid.NewGuid().ToString("N");
    public Instant Generated { get; internal set; } = SystemClock.Instance.GetCurrentInstant();

    public ArtefactInfo()
    {
            
    }

    public ArtefactInfo(IArtefactInfo info)
    {
        Name = info.Name;
        Description = info.Description;
        Generated = info.Generated;
        Type = info.Type;
        Tool = info.Tool;
    }
            
    public string Name { get; set; }
    public string Description { get; set; }
    public string? Type { get; set; }
    public string? Tool { get; set; }
    public long Length { get; }
}
