/*
 * Parameterless MediatR request whose handler returns the authority server status model.
 */
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class GetAuthorityServerStatusRequest : IRequest<GetAuthorityServerStatusModel>
    {
    }
}
