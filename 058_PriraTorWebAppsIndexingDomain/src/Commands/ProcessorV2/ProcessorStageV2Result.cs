/*
 * Holds one processor stage's outcome as settable status, optional next stage, metadata and stage
 * name; Error is the shown factory and always builds the failed form with no next stage.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class ProcessorStageV2Result
{
    public ResultStatus Status { get; set; }
    public Guid? NextStage { get; set; }
    public IMetadataCollection Metadata { get; set; }
    public string StageName { get; set; }

    public static ProcessorStageV2Result Error(string stageAlias, string message = null, Exception? e = null)
    {
        // The message item takes message when given, else the exception's message, else null; e.g.
        // Error("ocr", null, ex) stores ex.Message here and then adds an "exception" object
        // holding the message and stack trace.
        var metadata = new MetadataCollection() { new SingleMetadataItem("message", message ?? e?.Message) };

        if (e != null)
        {
            metadata.Add(exceptionMetadata(e));
        }
        return new ProcessorStageV2Result
        {
            Status = ResultStatus.Fail,
            NextStage = null,
            Metadata = metadata,
            StageName = stageAlias
        };
    }

    private static ObjectMetadataItem exceptionMetadata(Exception e)
    {
        var i = new ObjectMetadataItem("exception");
        i.Add(new SingleMetadataItem("message", e.Message));
        i.Add(new SingleMetadataItem("stack", e.StackTrace));

        return i;
    }
}
