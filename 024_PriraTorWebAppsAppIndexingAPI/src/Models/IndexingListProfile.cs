using AutoMapper;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using ReadStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
using ReadNotePriority = PriraTor.WebApps.Indexing.ReadModel.Enums.NotePriority;
using PreProcessingStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;
using PreProcessingStageStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.StageStatus;
using ReadJobStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.JobStatus;
using ProcessorV2 = PriraTor.WebApps.Indexing.Domain.ProcessorV2;

namespace PriraTor.WebApps.App.Indexing.API.Models;

/// <summary>
/// Maps the read model's items and the stored files to the indexing API's list and detail models (item status,
/// file, history, notes, claim, pre-processing and processing runs). Metadata items go through MetadataProfile,
/// which callers add beside it.
/// </summary>
public class IndexingListProfile : Profile
{
    public IndexingListProfile()
    {
        // Both enums hold Enqueued, Dequeued and Indexed at the same values.
        CreateMap<ReadStatus, ItemStatus>().ConvertUsing(status => (ItemStatus)(int)status);
        CreateMap<ReadNotePriority, ItemNotePriority>();

        CreateMap<IHistoryEvent, HistoryEvent>()
            .ForMember(e => e.Timestamp, o => o.MapFrom(e => e.Timestamp.ToDateTimeOffset()))
            .ForMember(e => e.Metadata, o => o.MapFrom(e => e.Metadata.AsEnumerable()))
            .ForMember(e => e.DisplayName, o => o.Ignore());

        // History is left to the callers, which add it only when asked; the thumbnail and MIME type are set after.
        CreateMap<IFile, FileInformation>()
            .ForMember(f => f.Name, o => o.MapFrom(f => f.Subject != null ? f.Subject.Name : null))
            .ForMember(f => f.Size, o => o.MapFrom(f => f.Subject != null ? f.Subject.Length : 0))
            .ForMember(f => f.Metadata, o => o.MapFrom(f => f.Metadata.AsEnumerable()))
            .ForMember(f => f.History, o => o.Ignore())
            .ForMember(f => f.Thumbnail, o => o.Ignore())
            .ForMember(f => f.MimeType, o => o.Ignore());

        CreateMap<FileDto, FileInformation>()
            .ForMember(f => f.History, o => o.Ignore())
            .ForMember(f => f.Metadata, o => o.Ignore())
            .ForMember(f => f.Thumbnail, o => o.Ignore())
            .ForMember(f => f.MimeType, o => o.Ignore());

        CreateMap<NoteDto, ItemNote>()
            .ForMember(n => n.Metadata, o => o.MapFrom(n => n.Metadata.AsEnumerable()));

        CreateMap<ClaimedDto, Claim>()
            .ForMember(c => c.User, o => o.MapFrom(c => c.UserId))
            .ForMember(c => c.CanClaim, o => o.Ignore())
            .ForMember(c => c.Exclusive, o => o.Ignore());

        // Both processor enums hold Running, Failed, Successful and Cancelled at the same values.
        CreateMap<ProcessorV2.Status, ItemProcessorStatus>().ConvertUsing(status => (ItemProcessorStatus)(int)status);
        CreateMap<ProcessorV2.StageStatus, ItemProcessorStageStatus>().ConvertUsing(status => stageStatus(status));

        // The details name the configured stage by its id; callers that know the page's actions add its name and type.
        CreateMap<ProcessorV2StageDto, ItemProcessorStage>()
            .ForMember(s => s.Id, o => o.MapFrom(s => s.StageId))
            .ForMember(s => s.Details, o => o.MapFrom(s => new ItemProcessorStageDetails { Id = s.StageId }));

        // The item is mapped by the callers that show it beside the processor.
        CreateMap<ProcessorV2Dto, ItemProcessor>()
            .ForMember(p => p.Item, o => o.Ignore())
            .ForMember(p => p.RunsPreProcessors, o => o.Ignore())
            .ForMember(p => p.PreProcessorComplete, o => o.Ignore());

        // The pre-processing enums hold the same states at the same values as the read model's.
        CreateMap<PreProcessingStatus, ItemPreProcessingStatus>().ConvertUsing(status => (ItemPreProcessingStatus)(int)status);
        CreateMap<PreProcessingStageStatus, StageStatus>().ConvertUsing(status => (StageStatus)(int)status);
        CreateMap<ReadJobStatus, JobStatus>().ConvertUsing(status => (JobStatus)(int)status);
        CreateMap<PreProcessorJobDto, ItemPreProcessorJob>();
        CreateMap<PreProcessorStageDto, ItemPreProcessorStage>()
            .ForMember(s => s.Id, o => o.MapFrom(s => s.StageId))
            .ForMember(s => s.Children, o => o.Ignore());
        CreateMap<PreProcessorDto, ItemPreProcessor>()
            .ForMember(p => p.Parent, o => o.Ignore());

        CreateMap<ItemDto, ItemDetail>()
            .ForMember(d => d.Modified, o => o.MapFrom(i => i.Modified ?? i.Added))
            .ForMember(d => d.Claim, o => o.MapFrom(i => i.Claimed))
            .ForMember(d => d.PreProcessing, o => o.MapFrom((i, d, m, ctx) => new ItemPreProcessing
            {
                Processors = ctx.Mapper.Map<ItemPreProcessor[]>(i.PreProcessors)
            }))
            .ForMember(d => d.Processing, o => o.MapFrom((i, d, m, ctx) => new ItemProcessing
            {
                Processors = ctx.Mapper.Map<ItemProcessor[]>(i.ProcesorsV2)
            }));
    }

    private static ItemProcessorStageStatus stageStatus(ProcessorV2.StageStatus status) => status switch
    {
        ProcessorV2.StageStatus.Queued => ItemProcessorStageStatus.Queued,
        ProcessorV2.StageStatus.Running => ItemProcessorStageStatus.Running,
        ProcessorV2.StageStatus.Successful => ItemProcessorStageStatus.Successful,
        ProcessorV2.StageStatus.Cancelled => ItemProcessorStageStatus.Cancelled,
        ProcessorV2.StageStatus.Skipped => ItemProcessorStageStatus.Skipped,
        _ => ItemProcessorStageStatus.Failed
    };
}
