using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Themes;
using PriraTor.WebApps.Authorization.Constants.PermissionServices;
using PriraTor.WebApps.Core.Exceptions;
using PriraTor.WebApps.Extensions;
using PriraTor.WebApps.Indexing.Exceptions;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.License.LicenceFeatures;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Extensions;
using PriraTor.WebApps.Util.Helpers;
using PriraTor.WebApps.Util.Templates;
using MassTransit.Scheduling;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Services
{
    /// <summary>
    /// Supplies methods for locating a queue for a given <see cref="QueueLookup"/>
    /// </summary>
    public class QueueLocator : IQueueLocator
    {
        private readonly IndexingReadContext _read;
        private readonly IPageManagementService _pageManagement;
        private readonly ILogger<QueueLocator> _logger;
        private readonly IQueueCreator _queueCreator;

        public QueueLocator(IndexingReadContext read,
            IPageManagementService pageManagement,
            ILogger<QueueLocator> logger, 
            IQueueCreator queueCreator)
        {
            _read = read;
            _pageManagement = pageManagement;
            _logger = logger;
            _queueCreator = queueCreator;
        }

        /// <summary>
        /// Performs an <c>async</c> lookup of a queue based on the provided <see cref="QueueLookup"/>.
        /// If <paramref name="createQueue"/> is set to <c>true</c>, this method will return an ID if a queue could not be found.
        /// </summary>
        /// <param name="target">The <see cref="QueueLookup"/> to use when locating the queue.</param>
        /// <param name="createQueue">Create queue if it does not exist.</param>
        /// <returns>The <see cref="Guid"/> of the queue that was located.
        /// <c>null</c> if no queue was found.</returns>
        public async Task<Guid?> Locate(QueueLookup target, bool createQueue = false)
        {
            _logger.LogInformation("Locating queue for target {@target}", target);
            
            // Test for queue value.
            if (target.Queue != null)
            {
                // Attempt to look the queue up based on the lookup value as an Id or Name.
                var queueResult = await tryGetIdFromQueue(target);
                if ((bool)queueResult)
                {
                    return logAndReturn(target, queueResult);
                }
                
                // Otherwise, attempt to create a new queue based on the provided lookup
                // if doesn't exist and create queue is enabled.
                if (createQueue)
                {
                    var queue = await createQueueFromTarget(target);
                    if ((bool)queue)
                    {
                        return logAndReturn(target, queue);
                    }
                }
                
                _logger.LogWarning("Failed to resolve lookup {@target} to a queue", target);
                return null;
            }
            
            // Test for queue type.
            if (target.QueueType != null)
            {
                var queueTypeResult = await tryGetIdFromQueueType(target);
                if ((bool)queueTypeResult)
                {
                    return logAndReturn(target, queueTypeResult);
                }

                _logger.LogWarning("Failed to resolve lookup {@target} to a queue type", target);
                return null;
            }
            
            // Test for page.
            if (target.Page != null)
            {
                var pageResult = await tryGetIdFromPage(target);
                if ((bool)pageResult)
                {
                    return logAndReturn(target, pageResult);
                }
                
                _logger.LogWarning("Failed to resolve lookup {@target} to a queue type", target);
                return null;
            }
            
            // Unable to resolve queue.
            _logger.LogWarning("Failed to resolve lookup {@target} to target", target);
            return null;
        }

        private Guid? logAndReturn(QueueLookup target, QueueLookupResult result)
        {
            _logger.LogInformation("Resolved queue target {@target} to queue {queueId}", target, result.Id);
            return result.Id;
        }

        /// <summary>
        /// Resolves the type the same way as the lookup does, then asks the creator for a queue of
        /// that type named by the queue lookup text.
        /// </summary>
        private async Task<QueueLookupResult> createQueueFromTarget(QueueLookup target)
        {
            // Attempt to get the queue type.
            var queueType = await tryGetType(target);
            if (queueType == null)
            {
                _logger.LogWarning("Unable to find queue type for {@target}", target);
                return Failure();
            }
            
            // Otherwise, attempt to create queue.
            var queueId = await _queueCreator.CreateQueueForType(queueType, target.Queue.Lookup);
            return new QueueLookupResult(queueId);
        }
        
        /// <summary>
        /// Uses the page's queue type flagged Default and succeeds only when that type has exactly
        /// one open queue.
        /// </summary>
        private async Task<QueueLookupResult> tryGetIdFromPage(QueueLookup target)
        {
            var indexingPage = tryGetIndexingPage( target );
            
            _logger.LogInformation("Finding default queue type of page");

            if (indexingPage == null)
            {
                return Failure();
            }
            
            // When several types are flagged Default, the first in the page's order is taken.
            var defaultQueue = indexingPage.QueueTypes
                .Where(q => q.Default)
                .FirstOrDefault();
            if (defaultQueue == null)
            {
                return Failure();
            }
            
            _logger.LogInformation("Finding queue for queue type {@defaultQueue}", defaultQueue);

            var queueResult = await _read.Queues
                .AsNoTracking()
                .Where(q => q.TypeId == defaultQueue.Id && q.Status == QueueStatus.Open)
                .ToListAsync();
            
            _logger.LogInformation($"Found {queueResult.Count()} queues belonging to default queue");
            
            // Several open queues for the default type count as a failure, not a choice.
            if (queueResult.Count() == 1)
            {
                return Success(queueResult.First().Id);
            }
            
            return Failure();
        }
        
        /// <summary>
        /// Succeeds only when the resolved type has exactly one open queue. With more than one, the
        /// caller has to name the queue.
        /// </summary>
        private async Task<QueueLookupResult> tryGetIdFromQueueType(QueueLookup target)
        {
            _logger.LogInformation("Getting queue value for target");
            
            // First get the queue type.
            var queueType = await tryGetType(target);
            if (queueType == null)
            {
                _logger.LogDebug("Unable to get ID for queue type, queue type is null.");
                return Failure();
            }

            var queueListSearch = _read.Queues
                .AsNoTracking()
                .Where(q => q.TypeId == queueType.Id && q.Status == QueueStatus.Open);

            var queues = await queueListSearch
                .Select(dto => new { dto.Id })
                .ToListAsync();

            _logger.LogInformation($"Found {queues.Count} queues");
            if (queues.Count == 1)
                return Success(queues.First().Id);

            return Failure();
        }
        
        /// <summary>
        /// Finds the indexing page for the target. A page lookup is tried first. The queue type
        /// lookup is used only when no page lookup was given or it found nothing. Returns null when
        /// nothing matches.
        /// </summary>
        private IIndexingPage tryGetIndexingPage(QueueLookup target)
        {
            _logger.LogInformation("Getting page for target");
            // Look for a page that contains the queue type.
            IIndexingPage page = null;
            if (target.Page != null)
            {
                _logger.LogInformation("Target has page value {@Page}", target.Page);
                // Page lookup values.
                if (target.Page.LookupIsId && !string.IsNullOrEmpty(target.Page.Lookup))
                {
                    page = _pageManagement
                        .GetPages()
                        .OfType<IIndexingPage>()
                        .FirstOrDefault(p => p.Id == target.Page.Lookup);
                }
                else if (!target.Page.LookupIsId && !string.IsNullOrEmpty(target.Page.Id))
                {
                    page = _pageManagement
                        .GetPages()
                        .OfType<IIndexingPage>()
                        .FirstOrDefault(p => p.Id == target.Page.Id);
                }
                else
                {
                    page = _pageManagement
                        .GetPages()
                        .OfType<IIndexingPage>()
                        .FirstOrDefault(p => p.Name.Equals(target.Page.Lookup, StringComparison.InvariantCultureIgnoreCase));
                }
            }

            // Page matching by queue type runs only if the page lookup did not already find a
            // page, so an explicit page takes precedence.
            if (target.QueueType != null && page == null)
            {
                _logger.LogInformation("Target has queue type value {@QueueType}", target.QueueType);
                if (target.QueueType.LookupIsId && Guid.TryParse(target.QueueType.Lookup, out var queueTypeId))
                {
                    page = _pageManagement.GetPages().OfType<IIndexingPage>()
                        .Where(y => y.QueueTypes.Any(q => q.Id == queueTypeId)) // Look up is Id check.
                        .FirstOrDefault();
                }
                else
                {
                    // Depending on the provider implementation, accessing that ID as a target.Queue.Id would be appropriate.
                    if (!target.QueueType.LookupIsId && target.QueueType.Id != null)
                    {
                        page = _pageManagement.GetPages().OfType<IIndexingPage>()
                        .Where(y => y.QueueTypes.Any(q => q.Id == target.QueueType.Id.Value)) // id as id check.
                        .FirstOrDefault();
                    }
                    else
                    {
                        var pages = _pageManagement.GetPages().OfType<IIndexingPage>()
                        .Where(y => y.QueueTypes.Any(q => q.Name.Equals(target.QueueType.Lookup, StringComparison.InvariantCultureIgnoreCase))); // Look up is name check or id as a name.

                        // A type name shared by several pages is treated as unresolved rather than
                        // picking the first page.
                        if (pages.Count() == 1)
                            page = pages.First();
                          
                    }
                }
            }
            
            _logger.LogInformation("Index page find result id:"+(page?.Id)+" name:"+(page?.Name));
            return page;
        }

        /// <summary>
        /// Checks in order: an explicit queue Id, then a lookup flagged as an id that parses as a
        /// Guid, then an exact, case-insensitive name within the resolved type. The first two
        /// return without touching the database, so they are not checked against existing or open
        /// queues.
        /// </summary>
        private async Task<QueueLookupResult> tryGetIdFromQueue(QueueLookup target)
        {
            // First get the queue type.
            var queueType = await tryGetType(target);
            // A queue type must resolve even when the queue id is already known, so a target whose
            // type cannot be found fails here.
            if (queueType == null)
            {
                _logger.LogWarning("Unable to find queue type for queue target");
                return Failure();
            }

            _logger.LogInformation("Target has queue value {@Queue}", target.Queue);

            // Use the queue ID directly when it is known.
            if (target.Queue.Id != null)
                return Success(target.Queue.Id.Value);

            if (target.Queue.LookupIsId && Guid.TryParse(target.Queue.Lookup, out var queueIdLookup))
                return Success(queueIdLookup);

            // Guards the name query below. An empty lookup would otherwise be compared against
            // queue names.
            if (target.Queue.Lookup.IsNullOrEmpty())
                return Failure();

            // Otherwise, look the queue up by name within the queue type.
            var queue = await _read.Queues
                .AsNoTracking()
                .Where(q => q.TypeId == queueType.Id && q.Status == QueueStatus.Open
                    && q.Name.ToLower().Equals(target.Queue.Lookup.ToLower()))
                .Select(dto => new { id = dto.Id })
                .FirstOrDefaultAsync();

            _logger.LogInformation("Queue value {@queue}", queue);
            return queue == null ? Failure() : Success(queue.id);
        }
        
        /// <summary>
        /// Resolves the queue type in two ways. The first is through the indexing page found for
        /// the target, matched against the queue type lookup. The second, used only when no page is
        /// found or no queue type lookup is given, and a queue lookup is present, goes through a
        /// single open queue and the type it
        /// belongs to. Returns null when neither way gives exactly one answer.
        /// </summary>
        private async Task<IQueueType> tryGetType(QueueLookup target)
        {
            _logger.LogInformation("Trying to find Queue Type value");
            // Attempt to resolve a page that contains the queue.
            var indexingPage = tryGetIndexingPage(target);
            if(indexingPage != null && target.QueueType != null)
            {
                _logger.LogInformation("Indexing page found for queue type");

                // Attempt to resolve the queue type value in the context of the indexing page.
                IQueueType queueType = null;
                // When the lookup is flagged as an id, it is matched only if it parses as a Guid.
                // Otherwise this falls through to the name match below, which compares the raw
                // lookup text against type names.
                if (target.QueueType.LookupIsId && Guid.TryParse(target.QueueType.Lookup, out var idLookup))
                {
                    queueType = indexingPage
                        .QueueTypes
                        .FirstOrDefault(y => y.Id == idLookup);
                }
                else if (!target.QueueType.LookupIsId && target.QueueType.Id != null)
                {
                    queueType = indexingPage
                        .QueueTypes
                        .FirstOrDefault(y => y.Id == target.QueueType.Id.Value);
                }
                else
                {
                    queueType = indexingPage
                        .QueueTypes
                        .FirstOrDefault(y => y.Name.Equals(target.QueueType.Lookup, StringComparison.InvariantCultureIgnoreCase));
                }

                _logger.LogInformation("Found queue type value {@queueType}", queueType);
                return queueType;
            }

            // This branch is reached only when no page resolved or no queue type lookup was given,
            // so the type has to come from the queue itself.
            if (target.Queue != null) 
            {
                var queueSearchQuery = _read.Queues
                    .AsNoTracking()
                    .Where(q => q.Status == QueueStatus.Open);

                // Optimise the type lookup by determining how best to use the lookup value.
                if (target.Queue.LookupIsId && Guid.TryParse(target.Queue.Lookup, out var queueIdLookup))
                {
                    queueSearchQuery = queueSearchQuery
                        .Where(q => q.Id == queueIdLookup); // Lookup is Id check.
                }
                else if (!target.Queue.LookupIsId && target.Queue.Id != null)
                {
                    queueSearchQuery = queueSearchQuery
                        .Where(q => q.Id == target.Queue.Id.Value); // Id as Id check.
                }
                else
                {
                    // Name lookups here are partial: the lookup text is wrapped in % so any open
                    // queue whose name contains it matches. Only a single match is accepted
                    // further down.
                    queueSearchQuery = queueSearchQuery
                        .Where(q => EF.Functions.Like(q.Name, $"%{target.Queue.Lookup}%")); 
                }

                var queueList = await queueSearchQuery.ToListAsync();
                _logger.LogInformation($"Found {queueList.Count()} queues");
                
                // Zero or several candidate queues both give no type, so an ambiguous name never
                // picks a type arbitrarily.
                if (queueList.Count() == 1)
                {
                    var queueResult = queueList.First();

                    // Look the queue type up again.
                    var queueType = _pageManagement.GetPages()
                        .OfType<IIndexingPage>()
                        .SelectMany(p => p.QueueTypes)
                        .FirstOrDefault(q => q.Id == queueResult.TypeId);

                    _logger.LogInformation("Queue type value {@queueType}", queueType);

                    return queueType;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Performs an async lookup of a queue based on the provided queue ID, and returns the
        /// extended queue details.
        /// </summary>
        /// <param name="queueId"></param>
        /// <returns>The <see cref="QueueInfoResult"/> of the queue that was located.
        /// <c>null</c> if no queue was found.</returns>
        public async Task<QueueInfoResult> LookupQueueInfo(Guid queueId)
        {
            var queue = await _read.Queues
                .AsNoTracking()
                .Where(q => q.Id == queueId && q.Status == QueueStatus.Open)
                .FirstOrDefaultAsync();

            if (queue == null)
                return null;

            var queueType = _pageManagement.GetPages().OfType<IIndexingPage>()
                .SelectMany(p => p.QueueTypes)
                .FirstOrDefault(q => q.Id == queue.TypeId);

            if (queueType == null)
                return null;

            // Takes the first page that owns the type. A type reached through SelectMany above
            // always belongs to at least one page, as long as the page list is the same between
            // the two calls.
            var page = _pageManagement.GetPages().OfType<IIndexingPage>()
                .Where(y => y.QueueTypes.Any(q => q.Id == queueType.Id))
                .FirstOrDefault();

            return new QueueInfoResult
            {
                PageId = page.Id,
                PageName = page.Name,
                QueueId = queue.Id,
                QueueName = queue.Name,
                QueueTypeId = queueType.Id,
                QueueTypeName = queueType.Name,
                QueueTypeType = queueType.ResolveType()
            };
        }

        private static QueueLookupResult Success(Guid queueId)
        {
            return new QueueLookupResult(queueId);
        }
        
        private static QueueLookupResult Failure()
        {
            return new QueueLookupResult();
        }
        
        /// <summary>
        /// Result of a lookup step. The parameterless constructor gives a non-match whose Id stays
        /// at Guid.Empty, so callers test Match, through the explicit bool cast, before reading Id.
        /// </summary>
        private class QueueLookupResult
        {
            public QueueLookupResult()
            {
                
            }
            
            public QueueLookupResult(Guid queueId)
            {
                Match = true;
                Id = queueId;
            }
            
            public bool Match { get; private set; }
            public Guid Id { get; private set; }
            
            /// <summary>
            /// Explicit rather than implicit, so a result is only treated as a bool where a cast is
            /// written out, as in the checks inside Locate.
            /// </summary>
            public static explicit operator bool(QueueLookupResult lookupResult) 
            {
                return lookupResult.Match; 
            }
        }
    }
}
