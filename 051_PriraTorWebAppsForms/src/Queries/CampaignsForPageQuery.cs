/*
 * Lists a page's campaigns in pages of results, each with counts of its forms by status. The query
 * holds the page id plus an optional name filter, limit, offset and a flag for closed campaigns.
 * The handler filters and pages the campaigns, maps them to summaries, and then runs count queries
 * per campaign to fill Active, Pending, Approved and Total. The response wraps the summaries with
 * the limit and offset used and how many came back.
 */
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Models;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Queries
{
    public class CampaignsForPageQuery : IRequest<ICampaignsForPageQueryResponse>
    {
        public string PageId { get; }
        public string? Name { get; set; }
        public int? Limit { get; set; }
        public int? Offset { get; set; }
        public bool IncludeClosed { get; set; }

        public CampaignsForPageQuery(string pageId)
        {
            PageId = pageId;
        }
    }
}

namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    public class CampaignsForPageQueryHandler : IRequestHandler<CampaignsForPageQuery, ICampaignsForPageQueryResponse>
    {
        private readonly FormsReadContext _readContext;

        private readonly AutoMapper.IMapper _mapper = new AutoMapper.MapperConfiguration(cfg =>
        {
            cfg.AddProfile<FormMapperProfile>();
        }).CreateMapper();

        public CampaignsForPageQueryHandler(FormsReadContext readContext)
        {
            _readContext = readContext;
        }

        public async Task<ICampaignsForPageQueryResponse> Handle(CampaignsForPageQuery request,
            CancellationToken cancellationToken)
        {
            // Only active campaigns for the page are listed unless IncludeClosed is set; Name
            // narrows the list when supplied.
            var query = _readContext.Campaigns.Where(y => y.PageId == request.PageId && (request.IncludeClosed || y.Active == true)) ;
            if (!string.IsNullOrEmpty(request.Name))
            {
                query = query.Where(y => y.Name.Contains(request.Name));
            }
            // An unset limit and offset default to 100 and 0. For example, a query with neither
            // set returns up to the first 100 matching campaigns.
            var limit = request.Limit ?? 100;
            var skip = request.Offset ?? 0;

            var campaignDtos = await query.Skip(skip).Take(limit).ToListAsync(); 
            var campaignSummaries = _mapper.Map<List<CampaignSummary>>(campaignDtos);
            // Each campaign costs four count queries, so a page of 100 campaigns issues 400
            // counts. Pending counts Submitted forms and Approved counts Completed forms.
            foreach(var campaign in campaignSummaries)
            {
                var campaignTotalQuery = _readContext.Forms.Where(y => y.CampaignId == campaign.Id).AsQueryable();
          
                campaign.Active = await campaignTotalQuery.Where(y => y.Status == FormStatusEnum.Active).CountAsync();
                campaign.Pending = await campaignTotalQuery.Where(y => y.Status == FormStatusEnum.Submitted).CountAsync();
                campaign.Approved = await campaignTotalQuery.Where(y => y.Status == FormStatusEnum.Completed).CountAsync();
                campaign.Total = await campaignTotalQuery.CountAsync();
            }

            // Count is the number of campaigns in this page, not the total that matched, so it
            // never exceeds the limit.
            return new CampaignsForQueryResponse
            {
                Campaigns = campaignSummaries.ToArray(),
                Limit = limit,
                Offset = skip,
                Count = campaignSummaries.Count()
            };                 
        }

        /// <summary>
        /// Campaigns is stored as concrete summaries and exposed to callers through an explicit
        /// interface member typed as ICampaignSummary.
        /// </summary>
        private class CampaignsForQueryResponse : ICampaignsForPageQueryResponse
        {
            protected internal CampaignSummary[] Campaigns { get; set; } = null!;
            IEnumerable<ICampaignSummary> ICampaignsForPageQueryResponse.Campaigns => Campaigns;
            public int Limit { get; set; }
            public int Offset { get; set; }
            public int Count { get; set; }
        }
    }
}
