/*
 * MediatR request for one authority table's data, identified by a numeric table id that is set in
 * the constructor and read-only afterwards.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests
{
    public class GetAuthorityServerTableDataRequest : IRequest<AuthorityServerTableDataResponse>
    {
        public int TableId { get; }

        public GetAuthorityServerTableDataRequest(int tableId)
        {
            TableId = tableId;
        }
    }
}
