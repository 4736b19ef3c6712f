/*
 * Parameterless request that GetDatabaseStatusHandler answers with a status, a connection type and
 * a location.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class GetDatabaseStatusRequest : IRequest<GetDatabaseStatusModel>
    {
    }
}
