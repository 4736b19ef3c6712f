/*
 * Holds a V2 processing request: general metadata, the file selection, an optional session id, and
 * separate metadata for frontends and stages.
 */
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2;

public class ProcessorV2Payload
{
    public ProcessorV2Payload()
    {
    }
    
    [JsonConverter(typeof (MetadataConverter))]
    public IMetadataCollection Metadata { get; set; }
    
    /// <summary>
    /// ProcessPayload starts its file selection as an empty object, but this one is null until it
    /// is set.
    /// </summary>
    public FileSelection Selection { get; set; }
    
    /// <summary>
    /// The session id is a nullable Guid here, while ProcessPayload holds it as a string.
    /// </summary>
    public Guid? SessionId { get; set; }
    
    /// <summary>
    /// Each of the three metadata collections goes through MetadataConverter, because
    /// Newtonsoft.Json cannot build the interface on its own.
    /// </summary>
    [JsonConverter(typeof (MetadataConverter))]
    public IMetadataCollection Frontends { get; set; }
    
    [JsonConverter(typeof (MetadataConverter))]
    public IMetadataCollection Stages { get; set; }
}
