/*
 * Answers a campaign summary query by reading one row from the SQLite Campaigns table. It maps
 * that row into a CampaignSummary, and returns null when the campaign id is not found.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Forms.Queries.Handlers;
using MediatR;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.Forms.Queries
{
    public class CampaignSummaryQueryHandler : IRequestHandler<CampaignSummaryQuery, ICampaignSummary>
    {
        private readonly string _connectionString;

        public CampaignSummaryQueryHandler(string connectionString)
        {
            _connectionString = connectionString;
        }        
        
        public async Task<ICampaignSummary> Handle(CampaignSummaryQuery request, CancellationToken cancellationToken)
        {
            // This reuses the row type of the campaigns-for-page handler, so both handlers depend
            // on the same column mapping.
            CampaignsForPageQueryHandler.Dto campaign;
            
            using (var conn = new SqliteConnection(_connectionString))
            {
                campaign = await conn.QuerySingleOrDefaultAsync<CampaignsForPageQueryHandler.Dto>(
                    "SELECT * FROM Campaigns WHERE id = @id", new {id = request.CampaignId.ToString()});
            }

            // Null signals an unknown campaign id to the caller instead of throwing.
            if (campaign == null)
            {
                return null;
            }

            // Only Id, Name, PageId and Expiry are filled. The counts stay 0, and Status stays
            // Open because that is the enum's default. A null Expiry column gives a null Expiry,
            // so Expired is false.
            return new CampaignSummary
            {
                Id = Guid.Parse(campaign.Id),
                Name = campaign.Name,
                PageId = campaign.PageId,
                Expiry = campaign.Expiry != null ? (DateTimeOffset?)DateTimeOffset.Parse(campaign.Expiry) : null
            };
        }
    }
}
