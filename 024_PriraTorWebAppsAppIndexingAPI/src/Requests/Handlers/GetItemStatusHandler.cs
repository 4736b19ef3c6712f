/*
 * Answers a MediatR status query for one indexing item along one of three paths. An enqueued
 * request returns only the item summary. An empty processor id builds a one-stage view from the
 * item's latest pre-processor row. Any other id loads that processor with its stages, item and
 * file. For a processor, stage names and types come from the action found by the locator, stages
 * are sorted by start time, and a pre-processor run that started after a successful processor may
 * be appended as a last stage. All mapping goes through one static AutoMapper instance.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.App.Indexing.API.Model;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Constants.Actions;
using PriraTor.WebApps.Indexing.Constants.Actions.Input.PreProcessor;
using PriraTor.WebApps.Indexing.Constants.Actions.Input.Stage;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel.Processing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MediatR;
using Stage = PriraTor.WebApps.Indexing.ReadModel.Stage;
using Status = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;


namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetItemStatusHandler : IRequestHandler<GetItemStatus, ItemProcessorStatusModel>
{
    private readonly IndexingReadContext _readModel;
    private readonly IFileStorageRepository _fileStorageRepository;
    private readonly ILogger<GetItemStatusHandler> _logger;
    private readonly IActionLocator _actionLocator;

    public GetItemStatusHandler(
        IndexingReadContext readModel,
        IFileStorageRepository fileStorageRepository,
        ILogger<GetItemStatusHandler> logger,
        IActionLocator actionLocator)
    {
        _readModel = readModel;
        _fileStorageRepository = fileStorageRepository;
        _logger = logger;
        _actionLocator = actionLocator;
    }

    public async Task<ItemProcessorStatusModel> Handle(GetItemStatus request, CancellationToken cancellationToken)
    {
        // Enqueued is checked first, so an enqueued request never looks at ProcessorId.
        if (request.Enqueued)
            return await HandleEnqueued(request);

        // An empty processor id selects no processor run, so status is read from the pre-processor
        // table by ItemId instead.
        if (request.ProcessorId == Guid.Empty)
            return await HandlePreProcessor(request);

        // The includes matter because the item name mapping reads Item.File and the code below
        // reads processor.Item.File.Id. AsNoTracking fits because the rows are only read and
        // mapped, never saved.
        var processor = await _readModel.ProcessorsV2
            .Include(dto => dto.Stages)
            .Include(dto => dto.Item)
            .ThenInclude(dto => dto.File)
            .AsNoTracking()
            .Where(dto => dto.Id == request.ProcessorId)
            .FirstOrDefaultAsync(cancellationToken);

        // The action lookup runs before the null check, so it also runs when no processor matched.
        var action = _actionLocator.For(processor?.ActionId);

        // The converter returns default for a null source, so a missing processor maps to null and
        // the next check returns null to the caller.
        var @return = Mapper.Map<ItemProcessorStatusModel>(processor);
        
        if (processor == null)
            return null;

        var fileId = processor.Item.File.Id;
        var file = _fileStorageRepository.Get(fileId);
        // The name from file storage replaces the one mapped from File.Name, and a missing file
        // gives "(no name)".
        @return.Item.Name = file?.Subject.Name ?? "(no name)";

        // With no action, stages keep their mapped data with no names, in mapped order, and no
        // pre-processor information is added.
        if (action == default)
            return @return;
        
        foreach ( var stage in @return.Processor.Stages)
        {
            // Descriptions are matched on stage Id. A stage with no match gets a null Name and
            // Type, and Type otherwise holds the runtime class name of the description.
            var description = action.Stages.FirstOrDefault(s => s.Id == stage.Id);
            stage.Details.Name = description?.Name;
            stage.Details.Type = description?.GetType().Name;
        }

        //... order stages
        @return.Processor.Stages = @return.Processor.Stages
            .OrderBy(dto => dto.Started)
            .ToArray();

        // RunsPreProcessors is set for any processor status, but the pre-processor lookup runs
        // only when the processor is Successful.
        if (action.RunPreProcessors)
        {
            @return.Processor.RunsPreProcessors = true;
            if (@return.Processor.Status is ItemProcessorStatus.Successful)
            {
                // The pre-processor must have started strictly after the processor finished. No
                // ordering is applied, so if several rows match, this query does not fix which one
                // is returned.
                var preprocessor = await _readModel.PreProcessors
                    .Include(dto => dto.Item)
                    .Where(dto => dto.Item.Id == @return.Item.Id && dto.Started > processor.Finished).FirstOrDefaultAsync();

                if (preprocessor != default)
                {
                    // Only Finalised counts as complete. RunCompleted still maps to a Successful
                    // stage, yet leaves PreProcessorComplete false.
                    @return.Processor.PreProcessorComplete = preprocessor.Status is Status.Finalised;
                    var stages = @return.Processor.Stages;
                    // The switch has no default arm, so a status outside these ten values throws
                    // SwitchExpressionException.
                    var ppStage = new ItemProcessorStage
                    {
                        Id = preprocessor.Id,
                        Started = preprocessor.Started,
                        Status = preprocessor.Status switch
                        {
                            Status.Waiting => ItemProcessorStageStatus.Running,
                            Status.Edited => ItemProcessorStageStatus.Running,
                            Status.Pending => ItemProcessorStageStatus.Running,
                            Status.Run => ItemProcessorStageStatus.Running,
                            Status.Finalised => ItemProcessorStageStatus.Successful,
                            Status.Restarted => ItemProcessorStageStatus.Failed,
                            Status.RunCompleted => ItemProcessorStageStatus.Successful,
                            Status.Cancelled => ItemProcessorStageStatus.Cancelled,
                            Status.Split => ItemProcessorStageStatus.Successful,
                            Status.Skipped => ItemProcessorStageStatus.Skipped,
                        },
                        Details = new ItemProcessorStageDetails()
                        {
                            Name = "Pre Processors",
                            Type = "PreProcessors"
                        },
                        Finished = preprocessor.Finished
                    };

                    // Appending after the sort keeps the pre-processor stage last, whatever its
                    // Started time.
                    @return.Processor.Stages = stages.Append(ppStage).ToArray();
                }
                else
                {
                    // When no later pre-processor exists, completion is set to true only if the
                    // item status is the enum's default value; otherwise it keeps its mapped
                    // value.
                    if (@return.Item.Status == default)
                        @return.Processor.PreProcessorComplete = true;
                }
            }
        }

        return @return;
    }

    public async Task<ItemProcessorStatusModel> HandlePreProcessor(GetItemStatus request)
    {
        // Ordering by Started descending picks the item's most recent pre-processor run.
        var preprocessor = await _readModel.PreProcessors
            .Include(dto => dto.Item)
            .ThenInclude(dto => dto.File)
            .Where(dto => dto.Item.Id == request.ItemId)
            .OrderByDescending(dto => dto.Started)
            .FirstOrDefaultAsync();

        if (preprocessor != default)
        {
            // The single synthetic stage leaves Id unset, whereas Handle gives its appended stage
            // the pre-processor's Id.
            var stages = new[] { new ItemProcessorStage
            {
                Started = preprocessor.Started,
                Finished = preprocessor.Finished,
                Status = preprocessor.Status switch
                {
                    Status.Waiting => ItemProcessorStageStatus.Running,
                    Status.Edited => ItemProcessorStageStatus.Running,
                    Status.Pending => ItemProcessorStageStatus.Running,
                    Status.Run => ItemProcessorStageStatus.Running,
                    Status.Finalised => ItemProcessorStageStatus.Successful,
                    Status.Restarted => ItemProcessorStageStatus.Failed,
                    Status.RunCompleted => ItemProcessorStageStatus.Successful,
                    Status.Cancelled => ItemProcessorStageStatus.Cancelled,
                    Status.Split => ItemProcessorStageStatus.Successful,
                    Status.Skipped => ItemProcessorStageStatus.Skipped,
                },
                Details = new ItemProcessorStageDetails()
                {
                    Name = "Pre Processors",
                    Type = "PreProcessors"
                }
            }};

            // The processor status mirrors the stage status, so Restarted shows as Failed and
            // Finalised, RunCompleted, Split and Skipped show as Successful.
            return new ItemProcessorStatusModel()
            {
                Item = Mapper.Map<ItemSummary>(preprocessor.Item),
                Processor = new ItemProcessor()
                {
                    Started = preprocessor.Started,
                    Finished = preprocessor.Finished,
                    Status = preprocessor.Status switch
                    {
                        Status.Waiting => ItemProcessorStatus.Running,
                        Status.Edited => ItemProcessorStatus.Running,
                        Status.Pending => ItemProcessorStatus.Running,
                        Status.Run => ItemProcessorStatus.Running,
                        Status.Finalised => ItemProcessorStatus.Successful,
                        Status.Restarted => ItemProcessorStatus.Failed,
                        Status.RunCompleted => ItemProcessorStatus.Successful,
                        Status.Cancelled => ItemProcessorStatus.Cancelled,
                        Status.Split => ItemProcessorStatus.Successful,
                        Status.Skipped => ItemProcessorStatus.Successful,
                    },
                    Stages = stages
                }
            };
        }

        // An item with no pre-processor rows yields null.
        return null;
    }

    private async Task<ItemProcessorStatusModel> HandleEnqueued(GetItemStatus request)
    {
        // A model is returned even when no item matches, and Processor is left unset on this path.
        var item = await _readModel.Items
            .Include(dto => dto.File)
            .Include(dto => dto.Queue)
            .Where(dto => dto.Id == request.ItemId)
            .FirstOrDefaultAsync(cancellationToken:default);

        return new ItemProcessorStatusModel()
        {
            Item = Mapper.Map<ItemSummary>(item)
        };
    }

    /// <summary>
    /// Static, so the configuration is built once when the type initialises and is shared by every
    /// handler instance.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        var cfg = new MapperConfiguration(cfg =>
        {
            // One ProcessorV2Dto is split in two: the item summary comes from dto.Item, and the
            // processor part comes from mapping the whole dto to ItemProcessor.
            cfg.CreateMap<ProcessorV2Dto, ItemProcessorStatusModel>()
                .ConvertUsing((dto, _, ctx) =>
                    dto is not null
                        ? new ItemProcessorStatusModel
                        {
                            Item = ctx.Mapper.Map<ItemSummary>(dto.Item),
                            Processor = ctx.Mapper.Map<ItemProcessor>(dto)
                        }
                        : default);
            // Lets any member that pairs a Guid source with a string target map through ToString.
            cfg.CreateMap<Guid, string>().ConvertUsing(guid => guid.ToString());
            // Name reads File.Name, which is why the queries that map items include File.
            cfg.CreateMap<ItemDto, ItemSummary>()
                .ForMember(summary => summary.Name, expression => expression.MapFrom(dto => dto.File.Name))
                .ForMember(summary => summary.Status, expression => expression.MapFrom(dto => dto.Status))
                .ForMember(summary => summary.QueueId, expression => expression.MapFrom(dto => dto.QueueId));

            // The profiles join the same configuration, so their maps and the maps above resolve
            // through one mapper.
            cfg.AddProfile<MetadataProfile>();
            cfg.AddProfile<ThumbnailProfile>();
            cfg.AddProfile<IndexingListProfile>();
        });
        var mapper = cfg.CreateMapper();
        return mapper;
    }
}
