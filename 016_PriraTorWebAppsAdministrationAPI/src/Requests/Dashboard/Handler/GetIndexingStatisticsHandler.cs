/*
 * Builds the dashboard indexing figures from four count queries against the indexing read store
 * and the file storage context, plus the licensing module status. The queries run one after
 * another, each read-only with AsNoTracking, and they all share one cutoff set 24 hours before
 * now.
 */
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.License.ConcurrentUsers;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard.Handler
{
    public class GetIndexingStatisticsHandler : IRequestHandler<GetIndexingStatisticsRequest, GetIndexingStatisticsModel>
    {
        private IndexingReadContext _indexingReadContext;
        private FileStorageContext _fileStorageContext;
        private IConcurrentUserService _concurrentUserService;

        public GetIndexingStatisticsHandler(IndexingReadContext IndexingReadContext, FileStorageContext FileStorageContext, IConcurrentUserService concurrentUserService)
        {
            _indexingReadContext = IndexingReadContext;
            _fileStorageContext = FileStorageContext;
            _concurrentUserService = concurrentUserService;
        }

        public async Task<GetIndexingStatisticsModel> Handle(GetIndexingStatisticsRequest request, CancellationToken cancellationToken)
        {
            var response = new GetIndexingStatisticsModel();
            // The cutoff is local time minus one day, converted to UTC before comparison. For
            // example, on a UTC+2 host at 10:00 local time, the cutoff is 08:00 UTC on the
            // previous day.
            var yesterdayDate = DateTime.Now.AddDays(-1).ToUniversalTime();

            response.ActiveClaims = await _indexingReadContext.Items
                .AsNoTracking()
                .Select(dto => dto.Claimed)
                .Where(dto => dto != null)
                .CountAsync(cancellationToken);

            // Flattens the History entries of every file, deleted files included, and counts only
            // the entries from the last 24 hours.
            response.HistoryEvents = await _fileStorageContext.Files
                .AsNoTracking()
                .SelectMany(y => y.History)
                .Where(y => y.Timestamp >= yesterdayDate)
                .CountAsync(cancellationToken);

            // Counts files that are neither deleted nor marked for deletion, whatever their age.
            response.ItemsInQueue = await _fileStorageContext.Files
                .AsNoTracking()
                .Where(y => y.Deleted == false && y.MarkedForDeletion == null)
                .CountAsync(cancellationToken);

            response.ItemsUploadedInLastDay = await _fileStorageContext.Files
                .AsNoTracking()
                .Where(y => y.Created >= yesterdayDate)
                .CountAsync(cancellationToken);

            response.CurrentUserStatus = _concurrentUserService.GetModuleStatus("RIA");

            return response;
        }
    }
}
