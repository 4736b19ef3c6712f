/*
 * Carries a page groups model to its handler, which answers with a model of the same type. The
 * payload has only a getter.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class SetAppPageGroupsRequest : IRequest<AdminAppPageGroupsModel>
    {
        public SetAppPageGroupsRequest(AdminAppPageGroupsModel adminAppPageGroupsModel)
        {
            AdminAppPageGroupsModel = adminAppPageGroupsModel;
        }

        public AdminAppPageGroupsModel AdminAppPageGroupsModel { get; }
    }
}
