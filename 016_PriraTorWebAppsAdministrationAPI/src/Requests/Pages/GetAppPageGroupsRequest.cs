/*
 * Parameterless MediatR request whose handler returns the admin page groups model.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class GetAppPageGroupsRequest : IRequest<AdminAppPageGroupsModel>
    {
    }
}
