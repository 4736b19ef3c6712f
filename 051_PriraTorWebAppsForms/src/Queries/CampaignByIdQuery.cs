/*
 * Loads the campaigns whose ids are in a given set, along with their forms, and maps each one to a
 * campaign summary. The query object holds the ids, whether one or many, and the handler filters
 * the read context's campaigns by them before mapping through the form mapper profile.
 */
using PriraTor.WebApps.Forms.EF;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Queries
{
    public class CampaignsByIdQuery : IRequest<ICampaignSummary[]>
    {
        public IEnumerable<Guid> Ids { get; }

        public CampaignsByIdQuery(IEnumerable<Guid> ids)
        {
            Ids = ids;
        }

        public CampaignsByIdQuery(Guid id) : this(new[] {id})
        {
        }
    }
}

namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    public class CampaignsByIdQueryHandler : IRequestHandler<CampaignsByIdQuery, ICampaignSummary[]>
    {
        private readonly FormsReadContext _readContext;

        private readonly AutoMapper.IMapper _mapper = new AutoMapper.MapperConfiguration(cfg =>
        {
            cfg.AddProfile<Models.FormMapperProfile>();
        }).CreateMapper();

        public CampaignsByIdQueryHandler(FormsReadContext readContext)
        {
            _readContext = readContext;
        }

        public async Task<ICampaignSummary[]> Handle(CampaignsByIdQuery request, CancellationToken cancellationToken)
        {
            // The ids are copied to a list so the Contains filter runs against a fixed set of
            // values. Ids with no matching campaign are simply absent from the returned array.
            var campaignIds = request.Ids.ToList();
            var campaignDtos = await _readContext.Campaigns
                .Include(dto => dto.Forms)
                .Where(campaign => campaignIds.Contains(campaign.Id))
                .ToListAsync();

            return _mapper.Map<List<Models.CampaignSummary>>(campaignDtos)
                .Cast<ICampaignSummary>()
                .ToArray();
        }
    }
}
