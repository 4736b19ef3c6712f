/*
 * MediatR request naming, by numeric id, the authority table for which a default select-all query
 * is created and saved.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests
{
    public class CreateAuthorityQueryRequest : IRequest<CreateAuthorityQueryResponse>
    {
        public int TableId { get; set; }
        public CreateAuthorityQueryRequest(int tableId)
        {
            TableId = tableId;
        }
    }
}
