/*
 * MediatR request with no response identifying a processor, one of its stages and a job by three
 * ids, all fixed at construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class CompletePreProcessingJobCommand: IRequest
{
    public CompletePreProcessingJobCommand(Guid processorId, Guid stageId, Guid jobId)
    {
        ProcessorId = processorId;
        StageId = stageId;
        JobId = jobId;
    }

    public Guid ProcessorId { get; }
    public Guid StageId { get; }
    public Guid JobId { get; }
}
