/*
 * Stage result that also records the integration instance and the provider's upload task, which
 * can be null.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace PriraTor.WebApps.Indexing.Processing.Processing;

[Obsolete("Replaced with Processing V2")]
public class UploadStageResult : ProcessorStageResult
{
    public Guid? Integration { get; set; }
    
    public UploadTask? Result { get; set; }
}
