/*
 * Read-only view of a stored history event DTO, whose metadata is deserialized from the DTO's JSON
 * payload once, at construction.
 */
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Metadata.Values;
using NodaTime;

namespace PriraTor.WebApps.FileManagement;

internal class FileStorageHistoryEvent: IHistoryEvent
{
    private static readonly JsonMetadataReader JsonMetadataReader = new JsonMetadataReader();
    private readonly StoredFileHistoryEventDto _dto;

    public IMetadataCollection Metadata { get; } = new MetadataCollection();
    
    public FileStorageHistoryEvent(StoredFileHistoryEventDto dto)
    {
        _dto = dto;
        
        // With no payload, the event keeps the empty metadata collection set by the initializer.
        if (_dto.Payload == null)
        {
            return;
        }

        using var ms = new MemoryStream(_dto.Payload);
        Metadata = JsonMetadataReader.Read(ms);

    }
    /// <summary>
    /// Converts the stored DateTimeOffset to an Instant, keeping the moment and dropping the
    /// offset.
    /// </summary>
    public Instant Timestamp => Instant.FromDateTimeOffset(_dto.Timestamp);

    public string Type => _dto.Type;

    public string User => _dto.User;
}
