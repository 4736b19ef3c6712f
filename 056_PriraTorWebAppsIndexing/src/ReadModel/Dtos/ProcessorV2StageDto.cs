/*
 * Stage of a V2 processor with its status, an Order among its processor's stages, jobs, optional
 * times, a next stage id and an Indexed flag. Unlike the other collections here, Jobs has no
 * initial list, so it is null on a new instance.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Actions;


namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class ProcessorV2StageDto
{
    public Guid StageId { get; set; }
    public Guid ProcessorId { get; set; }
    public ProcessorV2Dto Processor { get; set; }
    public Domain.ProcessorV2.StageStatus Status { get; set; }
    public int Order { get; set; }
    public ICollection<ProcessorV2JobDto> Jobs { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public Guid? NextStage { get; set; }
    public bool Indexed { get; set; }
}
