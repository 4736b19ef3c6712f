#nullable disable

using System;
using System.IO;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

/// <summary>
/// One history entry of a stored file (table HistoryEvents); Payload holds the serialised event.
/// </summary>
public class StoredFileHistoryEventDto
{
    public StoredFileHistoryEventDto()
    {
    }

    /// <summary>
    /// The record of an event added to a file's history; its metadata is stored as JSON in Payload, which
    /// FileStorageHistoryEvent reads back.
    /// </summary>
    public StoredFileHistoryEventDto(IHistoryEvent @event)
    {
        Timestamp = @event.Timestamp.ToDateTimeOffset();
        Type = @event.Type;
        User = @event.User;
        using var ms = new MemoryStream();
        new JsonMetadataReader().Write(@event.Metadata, ms);
        Payload = ms.ToArray();
    }

    public Guid Id { get; set; } = Guid.NewGuid();

    public DateTimeOffset Timestamp { get; set; }

    public string Type { get; set; }

    public string User { get; set; }

    public byte[] Payload { get; set; }
}
