/*
 * Defines a MediatR request that carries an authorization search model and expects a list of
 * matching permission entries.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authorization.Handlers
{
    public class QueryAuthorizationQuery : IRequest<IEnumerable<AuthorizationEntryModel>>
    {
        public AuthorizationQueryModel Model { get; }

        public QueryAuthorizationQuery(AuthorizationQueryModel model)
        {
            Model = model;
        }
    }
}
