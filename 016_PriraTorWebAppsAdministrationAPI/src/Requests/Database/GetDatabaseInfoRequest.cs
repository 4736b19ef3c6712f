/*
 * Parameterless MediatR request whose handler answers with a GetDatabaseInfoModel.
 */
using PriraTor.WebApps.Administration.API.Models.Database;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Database
{
    public class GetDatabaseInfoRequest : IRequest<GetDatabaseInfoModel>
    {
        public GetDatabaseInfoRequest()
        {
        }
    }
}
