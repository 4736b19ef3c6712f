using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using NodaTime.Extensions;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the FormHistory read table: one history entry of a form, its metadata kept as JSON in
/// Payload (written when the forms domain records the entry, read back by the forms API).
/// </summary>
public class FormHistoryDto
{
    public FormHistoryDto()
    {
    }

    public FormHistoryDto(IHistoryEvent historyEvent)
    {
        Id = Guid.NewGuid();
        Type = historyEvent.Type;
        User = historyEvent.User;
        Timestamp = historyEvent.Timestamp.ToDateTimeOffset();
        using var stream = new MemoryStream();
        new JsonMetadataReader().Write(historyEvent.Metadata ?? new Metadata.Values.MetadataCollection(), stream);
        Payload = Encoding.UTF8.GetString(stream.ToArray());
    }

    public Guid Id { get; set; }

    public Guid FormId { get; set; }

    public FormDto? Form { get; set; }

    public string? Type { get; set; }

    public string? User { get; set; }

    public string? Payload { get; set; }

    public DateTimeOffset Timestamp { get; set; }

    /// <summary>
    /// The entry's metadata, read back from Payload; empty when there is none.
    /// </summary>
    public IEnumerable<IMetaDataItem> ReadMetadataPayload()
    {
        if (string.IsNullOrEmpty(Payload))
            return Enumerable.Empty<IMetaDataItem>();

        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(Payload));
        return new JsonMetadataReader().Read(stream).ToList();
    }
}
