/*
 * Builds the admin view of page grouping. Each stored group is copied into a GroupModel, and its
 * page references are resolved against the full page list. References with no matching page are
 * dropped. Pages outside any group are listed separately in UngroupedPages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class GetAppPageGroupsHandler
    {
        public class Handler : IRequestHandler<GetAppPageGroupsRequest, AdminAppPageGroupsModel>
        {
            private readonly IPageService _pageService;

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }


            public async Task<AdminAppPageGroupsModel> Handle(GetAppPageGroupsRequest request,
                CancellationToken cancellationToken)
            {
                var model = new AdminAppPageGroupsModel();
                var groups = _pageService.GetGroups();
                var ungroupedPages = _pageService.GetUngroupedPages();

                foreach (var group in groups)
                {
                    var groupModel = new GroupModel
                    {
                        Id = group.Id,
                        GroupName = group.GroupName,
                        EnableMoveItems = group.EnableMoveItems,
                        SingleMenuItem = group.SingleMenuItem,
                        MoveItemsName = group.MoveItemsName,
                        Icon = group.Icon
                    };

                    foreach (var page in group.Pages)
                    {
                        // The full page list is fetched again for every page reference.
                        // SingleOrDefault throws if two pages share the identifier and gives null
                        // if none match.
                        var appPage = _pageService.GetPages().SingleOrDefault(p => p.Id == page.Identifier);

                        // A reference to a page that no longer exists is skipped. For example, a
                        // group referencing three ids, one of them deleted, shows two pages.
                        if (appPage != null) {
                            groupModel.Pages.Add(new GroupPageModel(appPage));
                        }
                    }

                    model.Groups.Add(groupModel);
                }

                // Any existing UngroupedPages list is replaced with a fresh one before the
                // ungrouped pages are added.
                model.UngroupedPages = new List<GroupPageModel>();
                ungroupedPages.ToList().ForEach(u => model.UngroupedPages.Add(new GroupPageModel(u)));

                return model;
            }
        }
    }
}
