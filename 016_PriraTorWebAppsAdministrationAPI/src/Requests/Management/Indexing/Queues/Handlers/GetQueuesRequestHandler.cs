/*
 * Returns one page of indexing queues, each with its count of pending items, and adds page and
 * queue-type details taken from the application settings. Queues are projected from the read
 * context into management models, narrowed by filterQuery and ordered by sortQuery. The total is
 * then counted and the requested page is fetched from the database. Filtering and sorting have to
 * happen before the count and Skip/Take so that the count reflects the filtered set and paging
 * follows a fixed order. Enrichment runs in memory on the loaded page by matching each queue's
 * type id against the queues listed on RIA pages.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Queues.Handlers
{
    public class GetQueuesRequestHandler : IRequestHandler<GetQueuesRequest, GetQueuesResponse>
    {
        private readonly IndexingReadContext _indexingReadContext;
        private readonly SettingsModel _settingsModel;

        public GetQueuesRequestHandler(IndexingReadContext indexingReadContext, SettingsModel settingsModel)
        {
            _indexingReadContext = indexingReadContext;
            _settingsModel = settingsModel;
        }

        public async Task<GetQueuesResponse> Handle(GetQueuesRequest request, CancellationToken cancellationToken)
        {
            var limit = request.PageSize;
            // PageNumber is 1-based, so page 3 with a size of 20 gives an offset of 40.
            var offset = (request.PageNumber - 1) * limit;

            // ItemCount counts only items in Pending status, and Status is turned into its enum
            // name.
            IQueryable<QueueManagementModel> queueQuery =
                _indexingReadContext.Queues
                    .Include(dto => dto.Items)
                    .AsNoTracking()
                    .Select(y => new QueueManagementModel
                    {
                        QueueId = y.Id,
                        QueueTypeId = y.TypeId,
                        QueueName = y.Name,
                        Status = y.Status.ToString(),
                        ItemCount = y.Items.Count(i => i.Status == Infrastructure.Enums.ItemStatus.Pending)
                    }).AsQueryable();

            queueQuery = await filterQuery(request, queueQuery);
            queueQuery = sortQuery(request, queueQuery);

            // The count is taken before paging, so Count is the full number of matches while
            // Results holds at most PageSize entries.
            var total = await queueQuery.CountAsync();
            var queues = await queueQuery.Skip(offset).Take(limit).ToListAsync();

            var response = new GetQueuesResponse
            {
                Count = total,
                Results = queues
            };

            // Grouping by queue type means the settings lookup runs once per type rather than once
            // per queue.
            var queuesByQueueTypeId = queues.GroupBy(q => q.QueueTypeId);
            foreach (var queueType in queuesByQueueTypeId)
            {
                // Only the first RIA page in AppPages order that lists this queue type is used.
                var riaPage = _settingsModel.AppPages.Where(y => y is Infrastructure.Models.Pages.RIAPage)
                                             .Cast<Infrastructure.Models.Pages.RIAPage>()
                                             .FirstOrDefault(y => y.Queues.Any(q => queueType.Key == q.Id));

                if (riaPage != null)
                {
                    var queueDetails = riaPage.Queues.FirstOrDefault(y => y.Id == queueType.Key);
                    foreach (var queue in queueType)
                    {
                        queue.PageId = riaPage.Id;
                        queue.PageName = riaPage.Name;

                        if (queueDetails != null)
                        {
                            // Shared queues take their display name from the settings entry, which
                            // replaces the stored name. Personal queues keep the stored name, and
                            // other kinds leave QueueType unset.
                            if (queueDetails is Infrastructure.Models.Pages.Indexing.SharedQueue shared)
                            {
                                queue.QueueType = "Shared";
                                queue.QueueName = queueDetails.Name; // update with lookup property
                            }
                            else if (queueDetails is Infrastructure.Models.Pages.Indexing.PersonalQueue personal)
                            {
                                queue.QueueType = "Personal";
                            }
                        }
                    }
                }
            }

            return response;
        }

        
        /// <summary>
        /// Adds optional page and search conditions to the query. Nothing in it is awaited, so it
        /// completes synchronously.
        /// </summary>
        private async Task<IQueryable<QueueManagementModel>> filterQuery(GetQueuesRequest request, IQueryable<QueueManagementModel> query)
        {
            if (request.Filter != null)
            {
                if (!string.IsNullOrEmpty(request.Filter.PageId))
                {
                    // A page with this id that is not a RIAPage is treated as unknown.
                    var riaPage = _settingsModel.AppPages.Where(y => y.Id == request.Filter.PageId)
                                               .OfType<Infrastructure.Models.Pages.RIAPage>()
                                               .FirstOrDefault();

                    var queueTypeIds = riaPage?.Queues.Select(q => q.Id).ToList();
                    // If the page is unknown, is not a RIA page or lists no queues, no page
                    // condition is added and every queue stays in the result.
                    if (queueTypeIds != null && queueTypeIds.Any())
                    {
                        query = query.Where(y => queueTypeIds.Contains(y.QueueTypeId));
                    }
                }

                if (!string.IsNullOrEmpty(request.Filter.Search))
                {
                    // Text containing semicolons is treated as a list of exact queue ids compared
                    // as strings. For example, "a;b" only matches queues whose id string is "a" or
                    // "b".
                    if (request.Filter.Search.Contains(";"))
                    {
                        var splitFilters = request.Filter.Search.Split(";");
                        query = query.Where(y => splitFilters.Contains(y.QueueId.ToString()));
                    }
                    else
                    {
                        // A text that parses as a Guid matches that queue id exactly, or any
                        // stored queue name containing the text.
                        if (Guid.TryParse(request.Filter.Search, out var searchItemId))
                        {
                            query = query.Where(y => EF.Functions.Like(y.QueueName, $"%{request.Filter.Search}%") || y.QueueId == searchItemId);
                        }
                        else
                        {
                            // Other text also matches queue types whose configured name contains
                            // it, ignoring case. Those types are limited to the filtered page when
                            // one is given and capped at 200 type ids, and are combined with a
                            // LIKE on the stored queue name.
                            var allQueue = _settingsModel.AppPages.Where(y => y is Infrastructure.Models.Pages.RIAPage);

                            if (!string.IsNullOrEmpty(request.Filter.PageId))
                            {
                                allQueue = allQueue.Where(y => y.Id == request.Filter.PageId);
                            }

                            var queueTypeSearch = allQueue.Cast<Infrastructure.Models.Pages.RIAPage>()
                                                     .SelectMany(y => y.Queues)
                                                     .Where(y => y.Name.Contains(request.Filter.Search, StringComparison.InvariantCultureIgnoreCase))
                                                     .Select(y => y.Id)
                                                     .Take(200)
                                                     .ToList();

                            query = query.Where(y => queueTypeSearch.Contains(y.QueueTypeId) || EF.Functions.Like(y.QueueName, $"%{request.Filter.Search}%"));
                        }
                    }
                }
            }

            return query;
        }

        /// <summary>
        /// Whether or not a sort field is given, the result is ordered by QueueName descending,
        /// because the switch has only a default branch.
        /// </summary>
        private IQueryable<QueueManagementModel> sortQuery(GetQueuesRequest request, IQueryable<QueueManagementModel> query)
        {
            if (request.Filter?.Sort == null || string.IsNullOrEmpty(request.Filter.Sort.By))
            {
                // default sorting
                return query.OrderByDescending(y => y.QueueName);
            }

            var sortField = request.Filter.Sort.By?.ToLower();
            var sortDescending = request.Filter.Sort.Descending;

            switch (sortField)
            {
                default:
                    return query.OrderByDescending(y => y.QueueName);
            }
        }

    }
}
