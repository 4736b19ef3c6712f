/*
 * Answers GetRouteQueues by resolving a target page, collecting the queues whose type belongs to
 * that page, and returning the available ones other than the item's current queue. The target is
 * the requested page when one is given and the queue selection allows choosing it; otherwise it is
 * the selection's default page or the item's own page. The item's queue type and queue id are both
 * read from the read context with the request's cancellation token. The mapper fills each queue
 * model's type by searching the queue types of every indexing page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers {
    public class GetRouteQueuesHandler : IRequestHandler<GetRouteQueues, IndexingQueueModel[]> {
        private readonly IndexingReadContext _read;
        private readonly IPageManagementService _pageManagement;

        public GetRouteQueuesHandler(IndexingReadContext read, IPageManagementService pageManagement) {
            _read = read;
            _pageManagement = pageManagement;
        }

        public async Task<IndexingQueueModel[]> Handle(GetRouteQueues request, CancellationToken cancellationToken) {
            var allPages = _pageManagement.GetPages();

            //Target page
            var targetPageId = await targetPage(request, cancellationToken);
            var page = allPages.GetPage<IIndexingPage>(targetPageId);

            //Current queue
            var queue = await currentQueue(request, cancellationToken);

            // Deleted queue types are left out, so their queues are never offered; the query below
            // loads every queue of the remaining types, and the status and current-queue filters
            // then run in memory on that list.
            var types = page.QueueTypes.Where(t => !t.Deleted).ToList();

            //Get all queues in the page
            var queues = _read.Queues.Where(q => types.Select(t => t.Id).Contains(q.TypeId)).ToList();

            //Must be available
            queues = queues.Where(q => q.Status == QueueStatus.Available).ToList();

            //Exclude current queue
            queues = queues.Where(q => q.Id != queue).ToList();

            return createMapper().Map<IndexingQueueModel[]>(queues);
        }

        private async Task<Guid> currentQueue(GetRouteQueues request, CancellationToken ct)
            => await _read.Items.Where(dto => dto.Id == request.ItemId)
                          .Select(dto => dto.Queue.Id).FirstOrDefaultAsync(ct);

        private async Task<string> targetPage(GetRouteQueues request, CancellationToken ct) {
            //Get current type
            var currentType = await _read.Items.Where(dto => dto.Id == request.ItemId)
                                         .Select(dto => dto.Queue.TypeId).FirstOrDefaultAsync(ct);
            //Get current page
            var page = _pageManagement.GetPages().OfType<IIndexingPage>()
                                      .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == currentType));
            if (page == null) {
                throw new InvalidOperationException("Item has no queue, or queue type that locates to a page");
            }

            //Get Route action settings
            var routeAction = page.Actions.FirstOrDefault(a => a.Id == "route");
            if (routeAction == null) {
                throw new InvalidOperationException("Route action not configured for this page");
            }

            var queueSelection =
                routeAction.Frontends.OfType<QueueSelectionDialog>().FirstOrDefault();

            if(queueSelection == null) {
                throw new InvalidOperationException();
            }

            // A null PageId means no page was chosen, so the selection's default page is used, or
            // the item's current page if no default is set; this path skips the UserSelectablePage
            // check.
            if (request.PageId == null) {
                return queueSelection.DefaultPage ?? page.Id;
            }

            if(!queueSelection.UserSelectablePage) {
                throw new InvalidOperationException("User selectable route page not possible");
            }

            // A requested page is looked up among all pages, and a missing one throws instead of
            // producing an empty queue list.
            var target = _pageManagement.GetPages().GetPage<IIndexingPage>(request.PageId);

            if(target == null) {
                throw new InvalidOperationException("Target page does not exist");
            }

            return target.Id;
        }

        /// <summary>
        /// Maps queue DTOs to models by resolving each DTO's type id to a queue type object, then
        /// maps that queue type to a model whose Type is "personal", "shared" or null.
        /// </summary>
        public IMapper createMapper()
            => new MapperConfiguration(cfg => {
                cfg.CreateMap<QueueDto, IndexingQueueModel>()
                   .ForMember(model => model.Type, expression => {
                       expression.MapFrom(dto => getType(dto.TypeId));
                   });

                cfg.CreateMap<IQueueType, QueueTypeModel>()
                   .ForMember(model => model.Type, expression => {
                       expression.MapFrom(type => getTypeName(type));
                   });
            }).CreateMapper();

        /// <summary>
        /// Matches on the concrete class, so a queue type that is neither personal nor shared gets
        /// a null name.
        /// </summary>
        private string getTypeName(IQueueType type) {
            switch (type) {
                case PersonalQueueType _:
                    return "personal";
                case SharedQueueType _:
                    return "shared";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Scans the queue types of every indexing page and returns the first with the id, or null
        /// if none has it; pages are fetched again for each mapped queue.
        /// </summary>
        private IQueueType getType(Guid typeId)
            => _pageManagement.GetPages()
                              .OfType<IIndexingPage>()
                              .SelectMany(page => page.QueueTypes)
                              .FirstOrDefault(type => type.Id == typeId);
    }
}
