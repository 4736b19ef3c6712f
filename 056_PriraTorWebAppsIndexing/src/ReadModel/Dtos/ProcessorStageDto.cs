/*
 * Stage record of a processor. Status defaults to Finished, and unlike other stage types its start
 * and finish times are not nullable.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class ProcessorStageDto
{
    public Guid StageId { get; set; }
    public DateTimeOffset Started { get; set; }
    public DateTimeOffset Finished { get; set; }
    public ProcessorDto Processor { get; set; }
    public Guid Id { get; set; }
    public StageStatus Status { get; set; } = StageStatus.Finished;
}
