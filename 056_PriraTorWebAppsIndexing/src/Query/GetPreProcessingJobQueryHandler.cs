/*
 * Looks up one pre-processing job by id and flattens it into small summary objects, together with
 * its stage, pre-processor, item, file and queue. The handler loads the job and the whole chain
 * above it in one eager-loading query. It then copies only ids, names and statuses into a
 * GetPreProcessingJobResponse. Every type here is internal, so only this assembly can send the
 * query or read the response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.Query;

internal class GetPreProcessingJobQuery : IRequest<GetPreProcessingJobResponse>
{
    public GetPreProcessingJobQuery(Guid jobId)
    {
        JobId = jobId;
    }
    public Guid JobId { get; }
}

internal class GetPreProcessingJobResponse
{
    public JobSummary Job { get; set; }
    public StageSummary Stage { get; set; }
    public ProcessorSummary Processor { get; set; }
    public ItemSummary Item { get; set; }
    public QueueSummary Queue { get; set; }
}

internal class QueueSummary
{
    public Guid Id { get; set; }
    public Guid TypeId { get; set; }
    public string Name { get; set; }
    public QueueStatus Status { get; set; }
}

internal class ItemSummary
{
    public Guid Id { get; set; }
    public Guid FileId { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// This Status is the item enum from ReadModel.Enums, while ProcessorSummary uses the one from
    /// ReadModel.PreProcessing. Both are named Status, so each is qualified.
    /// </summary>
    public ReadModel.Enums.Status Status { get; set; }
}

internal class ProcessorSummary
{
    public Guid Id { get; set; }
    public ReadModel.PreProcessing.Status Status { get; set; }
}

internal class StageSummary
{
    public Guid StageId { get; set; }
    public StageStatus Status { get; set; }
    public Guid? NextStage { get; set; }
}

internal class JobSummary
{
    public Guid Id { get; set; }
    public JobStatus Status { get; set; }
}

internal class GetPreProcessingJobQueryHandler : IRequestHandler<GetPreProcessingJobQuery, GetPreProcessingJobResponse>
{
    /// <summary>
    /// A plain DbContext is injected and read through Set&lt;PreProcessorJobDto&gt;(), so the
    /// registered context must map that entity.
    /// </summary>
    private readonly DbContext _context;

    public GetPreProcessingJobQueryHandler(DbContext context)
    {
        _context = context;
    }
    
    public async Task<GetPreProcessingJobResponse> Handle(GetPreProcessingJobQuery request, CancellationToken cancellationToken)
    {
        // ThenInclude walks from job to stage to pre-processor to item. The two dotted Includes
        // add the item's queue and file, so every navigation read below comes from this one query.
        var job = await _context.Set<PreProcessorJobDto>()
            .Include(j => j.Stage).ThenInclude(s => s.PreProcessor).ThenInclude(p => p.Item)
            .Include(dto => dto.Stage.PreProcessor.Item.Queue)
            .Include(dto => dto.Stage.PreProcessor.Item.File)
            .FirstOrDefaultAsync(dto => dto.Id == request.JobId, cancellationToken);

        if (job == null)
        {
            // An unknown job id gives a null response rather than an empty one, so callers must
            // check for null.
            return null;
        }

        // Each step follows a navigation loaded above; item.File supplies the FileId and Name of
        // the item summary.
        var stage = job.Stage;
        var preProcessor = stage.PreProcessor;
        var item = preProcessor.Item;
        var queue = item.Queue;
        
        return new GetPreProcessingJobResponse
        {
            Job = new JobSummary
            {
                Id = job.Id,
                Status = job.Status
            },
            Stage = new StageSummary
            {
                Status = stage.Status,
                StageId = stage.StageId,
                NextStage = stage.NextStage
            },
            Processor = new ProcessorSummary
            {
                Status = preProcessor.Status,
                Id = preProcessor.Id
            },
            Item = new ItemSummary()
            {
                Id = item.Id,
                Status = item.Status,
                FileId = item.File.Id,
                Name = item.File.Name
            },
            Queue = new QueueSummary
            {
                Id = queue.Id,
                Name = queue.Name,
                TypeId = queue.TypeId,
                Status = queue.Status
            }
        };
    }
}
