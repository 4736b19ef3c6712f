/*
 * Answers a MediatR request for the status of a set of processors, returning one entry per
 * requested id. Processors are loaded read-only with their stages, item and file, then mapped
 * through a static AutoMapper configuration. File details are then fetched from file storage to
 * set each item's name, and each processor's stages are reordered.
 */
using PriraTor.WebApps.App.Indexing.API.Model;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Util.Enumerable;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using AutoMapper;


namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetItemProcessorStatusHandler : IRequestHandler<GetItemProcessorStatus, Dictionary<Guid, ItemProcessorStatusModel>>
{
    private readonly IndexingReadContext _readModel;
    private readonly IFileStorageRepository _fileStorageRepository;
    private readonly ILogger<GetItemProcessorStatusHandler> _logger;

    public GetItemProcessorStatusHandler(IndexingReadContext readModel, IFileStorageRepository fileStorageRepository,  ILogger<GetItemProcessorStatusHandler> logger)
    {
        _readModel = readModel;
        _fileStorageRepository = fileStorageRepository;
        _logger = logger;
    }

    public async Task<Dictionary<Guid, ItemProcessorStatusModel>> Handle(GetItemProcessorStatus request,
        CancellationToken cancellationToken)
    {
        var processors = await 
            _readModel.ProcessorsV2
                .Include(dto => dto.Stages)
                .Include(dto => dto.Item)
                .ThenInclude(dto => dto.File)
                .Where(dto => request.Processors.Contains(dto.Id))
                .AsNoTracking()
                .ToListAsync(cancellationToken);

        // Builds the result from the requested ids rather than the loaded rows, so unknown ids
        // still get a key. A duplicate id makes ToDictionary throw.
        var @return = request.Processors
            .ToDictionary(guid => guid, guid =>
            {
                return Mapper.Map<ItemProcessorStatusModel>(processors
                    .FirstOrDefault(dto => dto.Id == guid));
            });


        // Only non-null file ids of loaded processors are sent, so processors without an item or
        // file add nothing to the storage lookup.
        var fileDetails = await _fileStorageRepository
                .Get(processors
                    .Select(dto => dto.Item?.File?.Id)
                    .NonNull()
                    .Select(guid => guid.Value)
                    .ToArray(), detailsRequested: null, cancellationToken: cancellationToken);

        var files = fileDetails.ToList();

        // Replace file name with document name where possible
        foreach (var item in @return)
        {
            var processor = processors.FirstOrDefault(a => a.Id == item.Key);
            // An id with no loaded processor has no mapped value to edit, so it is skipped here.
            if (processor == null)
            {
                _logger.LogDebug("Processor not found. Skipping file name");
                continue;
            }
            var file = files.FirstOrDefault(f => f.Id == processor.Item?.File?.Id);
            // Overwrites the name the mapper took from the item's file with the storage subject
            // name. A missing file or subject gives "(no name)".
            item.Value.Item.Name = file?.Subject?.Name ?? "(no name)";
            // Sorts stages by status descending, breaking ties by start time ascending. For
            // example, two stages with equal status keep the earlier-started one first.
            item.Value.Processor.Stages = item.Value.Processor.Stages
                .OrderByDescending(y => y.Status)
                .ThenBy(y => y.Started)
                .ToArray();
        }

        return @return;
    }

    /// <summary>
    /// Built once per type, so the configuration is shared by every handler instance.
    /// </summary>
    private static readonly IMapper Mapper =
        createMapper();

    private static IMapper createMapper() =>
        new MapperConfiguration(cfg =>
        {
            // A null processor yields a null model. Otherwise the item and the processor are
            // mapped separately into the two parts.
            cfg.CreateMap<ProcessorV2Dto, ItemProcessorStatusModel>()
                .ConvertUsing((dto, _, ctx) => dto is null
                    ? null
                    : new ItemProcessorStatusModel()
                    {
                        Item = ctx.Mapper.Map<ItemSummary>(dto.Item),
                        Processor = ctx.Mapper.Map<ItemProcessor>(dto)
                    });

            // Lets nested maps turn Guid members into strings.
            cfg.CreateMap<Guid, string>().ConvertUsing(guid => guid.ToString());

            cfg.CreateMap<ItemDto, ItemSummary>()
                .ForMember(summary => summary.Name,
                    expression => expression.MapFrom(dto => dto.File.Name))
                .ForMember(summary => summary.Status, expression => expression.MapFrom(dto => dto.Status));
            cfg.AddProfile<MetadataProfile>();
            cfg.AddProfile<ThumbnailProfile>();
            cfg.AddProfile<IndexingListProfile>();
        })
            .CreateMapper();
}
