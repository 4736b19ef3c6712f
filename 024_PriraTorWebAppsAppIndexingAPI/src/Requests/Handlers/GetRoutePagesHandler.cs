/*
 * Answers GetRoutePages by finding the page that holds the item's current queue type. It then
 * checks that the page's "route" action has a queue selection frontend that lets the user pick a
 * page, and filters all indexing pages by that frontend's settings. The item's queue type is read
 * from the read context, while the candidate pages come from page management. The candidates are
 * narrowed first by the restricted page list and then by the current page's group, and only
 * enabled pages are mapped to models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using AutoMapper;
using PriraTor.WebApps.Util.Enumerable;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers {
    public class GetRoutePagesHandler : IRequestHandler<GetRoutePages, IndexingPageModel[]> {
        private readonly IPageManagementService _pageManagement;
        private readonly IndexingReadContext _read;

        public GetRoutePagesHandler(IPageManagementService pageManagement, IndexingReadContext read) {
            _pageManagement = pageManagement;
            _read = read;
        }

        public async Task<IndexingPageModel[]> Handle(GetRoutePages request, CancellationToken cancellationToken) {
            //Get the current page
            var page = getPage(request);

            var routeAction = page.Actions.FirstOrDefault(a => a.Id == "route");
            if(routeAction == null) {
                throw new InvalidOperationException("Action not configured");
            }

            var queueSelection =
                routeAction.Frontends.OfType<QueueSelectionDialog>().FirstOrDefault();

            if (queueSelection == null) {
                throw new InvalidOperationException("Queue selection frontend not configured");
            }

            if (!queueSelection.UserSelectablePage) {
                throw new InvalidOperationException("Cannot select route page");
            }

            var allIndexingPages = _pageManagement.GetPages().OfType<IIndexingPage>();
            var targetPages = allIndexingPages;

            //Restrict pages
            if (queueSelection.RestrictRouteToPageList) {
                targetPages = allIndexingPages.Where(page => queueSelection.RestrictedPageIds.Contains(page.Id));
            }

            //Restrict by group if set
            if (page.Group != null && queueSelection.RestrictRouteToGroup) {
                // Group page ids that match no remaining target page are dropped by NonNull.
                targetPages = page.Group.Pages.Select(p => targetPages.GetPage<IIndexingPage>(p)).NonNull().ToList();
            }

            // Enabled is applied last, so a disabled page is dropped even when it passes both
            // restrictions; after the group step the result follows the group's page order.
            return getMapper().Map<IndexingPageModel[]>(targetPages.Where(p => p.Enabled));
        }

        /// <summary>
        /// A new mapper configuration is built on every call, mapping IIndexingPage to
        /// IndexingPageModel by matching member names.
        /// </summary>
        private IMapper getMapper()
            => new MapperConfiguration(cfg => cfg.CreateMap<IIndexingPage, IndexingPageModel>()).CreateMapper();

        private IIndexingPage getPage(GetRoutePages request) {
            // When no item has the requested id, FirstOrDefault gives the default type id, and the
            // page search then looks for a queue type carrying that id.
            var typeId = _read.Items.Where(i => i.Id == request.ItemId).Select(dto => dto.Queue.TypeId).FirstOrDefault();

            var current = _pageManagement.GetPages().OfType<IIndexingPage>()
                                         .FirstOrDefault(page => page.QueueTypes.Any(t => t.Id == typeId));
            return current;
        }
    }
}
