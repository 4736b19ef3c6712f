/*
 * Job within a pre-processing stage, tied to it by StageId and ProcessorId, with a JobStatus and
 * optional start and finish times.
 */
using System;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using NodaTime;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class PreProcessorJobDto
{
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public PreProcessorStageDto Stage { get; set; }
    public Guid Id { get; set; }
    public Guid StageId { get; set; }
    public Guid ProcessorId { get; set; }
    public JobStatus Status { get; set; }
}
