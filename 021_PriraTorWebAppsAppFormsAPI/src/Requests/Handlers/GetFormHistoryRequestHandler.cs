/*
 * Builds the history view of one form from two sources. The form row and its history events come
 * from the read context; the form's current metadata comes from form storage, looked up by the
 * page id found on that row. History events are returned newest first and metadata items ordered
 * by name.
 */
using AutoMapper;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Forms.API.Models.History;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class GetFormHistoryRequestHandler : IRequestHandler<GetFormHistoryRequest, FormHistoryResponse>
{
    private readonly FormsReadContext _readContext;
    private readonly IProfileService _profileService;
    private readonly IFormStorageRepository _formStorageRepository;

    /// <summary>
    /// Built once per type and shared by every instance. It adds the metadata profile and maps each
    /// history record's Metadata from the payload it reads back, materialised into an array.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<MetadataProfile>();
            cfg.CreateMap<FormHistoryDto, FormHistoryEvent>()
                .ForMember(e => e.Metadata, expression =>
                {
                    expression.MapFrom(e => e.ReadMetadataPayload().ToArray());
                });
        }).CreateMapper();
    }

    public GetFormHistoryRequestHandler(FormsReadContext readContext, IProfileService profileService, IFormStorageRepository formStorageRepository)
    {
        _readContext = readContext;
        _profileService = profileService;
        _formStorageRepository = formStorageRepository;
    }

    public async Task<FormHistoryResponse> Handle(GetFormHistoryRequest request, CancellationToken cancellationToken)
    {
        // Include loads the history collection in the same query, so form.History is populated
        // when it is mapped below.
        var form = await _readContext.Forms
            .Include(dto => dto.History)
            .Where(f => f.Id == request.FormId)
            .FirstOrDefaultAsync();

        var storageForm = await _formStorageRepository.GetForm(request.FormId, form.PageId);

        // History is sorted by Timestamp descending before mapping. Storage metadata may be
        // absent, in which case the null-conditional operators hand the mapper a null source.
        return new FormHistoryResponse
        {
            FormId = request.FormId,
            History = Mapper.Map<FormHistoryEvent[]>(form.History.OrderByDescending(h => h.Timestamp).ToArray()),
            Metadata = Mapper.Map<MetadataItemModel[]>(storageForm?.Metadata?.ToList())
                .OrderBy(y => y.Name) // needs to be sorted client side in order to maintain
                .ToArray()            // stable arrangement in ui
        };
    }
}
