/*
 * Fetches one campaign by id from the read context and maps it to a campaign summary. The query
 * holds only the id, and the handler does the lookup and the mapping.
 */
using PriraTor.WebApps.Forms.Models;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Queries
{
    public class CampaignSummaryQuery : IRequest<ICampaignSummary>
    {
        public Guid CampaignId { get; }

        public CampaignSummaryQuery(Guid campaignId)
        {
            CampaignId = campaignId;
        }
    }
}

namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    public class CampaignSummaryQueryHandler : IRequestHandler<CampaignSummaryQuery, ICampaignSummary>
    {
        private readonly EF.FormsReadContext _readContext;
        private readonly AutoMapper.IMapper _mapper = new AutoMapper.MapperConfiguration(cfg =>
        {
            cfg.AddProfile<Models.FormMapperProfile>();
        }).CreateMapper();

        public CampaignSummaryQueryHandler(EF.FormsReadContext readContext)
        {
            _readContext = readContext;
        }

        public async Task<ICampaignSummary?> Handle(CampaignSummaryQuery request, CancellationToken cancellationToken)
        {
            // Forms are not requested with Include here, unlike the by-id query, so the summary is
            // mapped from the campaign row alone. An unknown id returns null.
            var campaignDto = await _readContext.Campaigns.FirstOrDefaultAsync(y => y.Id == request.CampaignId);
            if (campaignDto == null)
            {
                return null;
            }

            return _mapper.Map<Models.CampaignSummary>(campaignDto);
        }
    }
}
