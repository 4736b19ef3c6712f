// Written for the build: the personal, shared and manager in-tray handlers send GetIntrayForQueuesRequest, whose
// handler was not shipped. It answers the items listed in the given queues (the indexing read model's list items, as
// the queue listing reads them) as in-tray lines with their page (the indexing page of the queue's type), queue and
// notes (removed ones left out), oldest first, and their count; only the count when CountOnly.
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Web.Models.Intray;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Web.Requests.Intray
{
    public class GetIntrayForQueuesRequestHandler : IRequestHandler<GetIntrayForQueuesRequest, GetIntrayResponse>
    {
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<MetadataProfile>();
            expression.CreateMap<NoteDto, ItemNote>()
                .ForMember(note => note.Metadata, opt => opt.MapFrom(dto => dto.Metadata.AsEnumerable()));
        }).CreateMapper();

        private readonly IndexingReadContext _readModel;
        private readonly IPageManagementService _pageManagement;
        private readonly IMimeMappingService _mimeMapper;

        public GetIntrayForQueuesRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement,
            IMimeMappingService mimeMapper)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
            _mimeMapper = mimeMapper;
        }

        public async Task<GetIntrayResponse> Handle(GetIntrayForQueuesRequest request, CancellationToken cancellationToken)
        {
            var query = _readModel.Items.AsNoTracking()
                .Where(item => request.QueueIds.Contains(item.QueueId) && _readModel.ListItems.Any(listed => listed.ItemId == item.Id));
            if (request.CountOnly)
            {
                return new GetIntrayResponse(request.RequestType) { Count = await query.CountAsync(cancellationToken) };
            }

            var items = (await query.Include(item => item.File).Include(item => item.Queue).Include(item => item.Notes)
                .ToListAsync(cancellationToken)).OrderBy(item => item.Added).ToList();
            var pages = _pageManagement.GetPages().OfType<IIndexingPage>().ToList();
            return new GetIntrayResponse(request.RequestType)
            {
                Count = items.Count,
                Items = items.Select(item =>
                {
                    var page = pages.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId));
                    return new IntrayLineModel
                    {
                        Id = item.Id,
                        Name = item.Name,
                        FileSize = item.Size,
                        Created = item.Added,
                        PageId = page?.Id,
                        PageName = page?.Name,
                        QueueId = item.QueueId,
                        QueueName = item.Queue.Name,
                        QueueStatus = item.Queue.Status.ToString(),
                        MimeType = item.Name is null ? "application/octet-stream" : _mimeMapper.Map(item.Name),
                        Notes = Mapper.Map<ItemNote[]>((item.Notes ?? []).Where(note => !note.Removed).ToList())
                    };
                }).ToList()
            };
        }
    }
}
