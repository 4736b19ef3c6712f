#nullable disable

using System;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

/// <summary>
/// One history entry of a stored file (table HistoryEvents); Payload holds the serialised event.
/// </summary>
public class StoredFileHistoryEventDto
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public DateTimeOffset Timestamp { get; set; }

    public string Type { get; set; }

    public string User { get; set; }

    public byte[] Payload { get; set; }
}
