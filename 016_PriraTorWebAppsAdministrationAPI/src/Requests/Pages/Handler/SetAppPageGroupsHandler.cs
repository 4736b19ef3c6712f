/*
 * Converts the admin groups model back into stored Group objects and replaces the stored groups
 * with them in one UpdateGroups call. If the request carries no model, nothing is saved and null
 * is returned.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class SetAppPageGroupsHandler
    {
        public class Handler : IRequestHandler<SetAppPageGroupsRequest, AdminAppPageGroupsModel>
        {
            private readonly IPageService _pageService;

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }


            public async Task<AdminAppPageGroupsModel?> Handle(SetAppPageGroupsRequest request,
                CancellationToken cancellationToken)
            {
                var model = request.AdminAppPageGroupsModel;

                if (model is not null)
                {
                    var groups = new List<Group>();

                    foreach (var groupModel in model.Groups)
                    {
                        // A group without an id gets a new Guid. That id is not written back to
                        // the model, so the returned model still shows null for new groups. Of
                        // each page, only its Identifier is kept.
                        groups.Add(new Group
                        {
                            Id = groupModel.Id ?? Guid.NewGuid(),
                            Pages = groupModel.Pages
                                .Select(p => new Group.Page {Identifier = p.Identifier}) .ToList(),
                            EnableMoveItems = groupModel.EnableMoveItems,
                            SingleMenuItem = groupModel.SingleMenuItem,
                            GroupName = groupModel.GroupName,
                            MoveItemsName = groupModel.MoveItemsName,
                            Icon = groupModel.Icon
                        });
                    }

                    // The whole list is passed in one call. With an empty Groups list,
                    // UpdateGroups receives an empty list.
                    _pageService.UpdateGroups(groups);
                }

                // Returns the same model object that came in with the request, unchanged.
                return model;
            }
        }
    }
}
