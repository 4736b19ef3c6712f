/*
 * Stage of a pre-processor with its jobs and status. NextStage holds another stage id or null, and
 * Jobs starts as an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;


namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class PreProcessorStageDto
{
    public Guid StageId { get; set; }
    public PreProcessorDto PreProcessor { get; set; }
    public ICollection<PreProcessorJobDto> Jobs { get; set; } = new List<PreProcessorJobDto>();
    public StageStatus Status { get; set; }
    public Guid? NextStage { get; set; }
    public Guid ProcessorId { get; set; }
}
