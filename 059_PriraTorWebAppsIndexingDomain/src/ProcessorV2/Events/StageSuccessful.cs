/*
 * Records a V2 stage that succeeded for a job, with an optional next stage id, whether it indexed
 * the item, metadata, and the stage's name.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

using PriraTor.WebApps.Common.Domain;

public class StageSuccessful : DomainEvent
{
    public StageSuccessful()
    {
    }
    
    /// <summary>
    /// Only the stage id and job id are required. If the rest are left out, NextStage, Metadata and
    /// StageName are null and Indexed is false.
    /// </summary>
    public StageSuccessful(Guid stageId, Guid jobId, Guid? nextStage = default, bool indexed = false, IMetadataCollection metadata = default, string stageName = default)
    {
        StageId = stageId;
        JobId = jobId;
        NextStage = nextStage;
        Indexed = indexed;
        Metadata = metadata;
        StageName = stageName;
    }

    public Guid StageId { get; set; }
    
    public Guid JobId { get; set; }
    
    public Guid? NextStage { get; set; }

    public bool Indexed { get; set; }
    
    /// <summary>
    /// Newtonsoft.Json cannot create an interface such as IMetadataCollection by itself, so this
    /// property is read and written through MetadataConverter.
    /// </summary>
    [JsonConverter(typeof(MetadataConverter))]
    public IMetadataCollection Metadata { get; set; }
    
    public string StageName { get; set; }
}
