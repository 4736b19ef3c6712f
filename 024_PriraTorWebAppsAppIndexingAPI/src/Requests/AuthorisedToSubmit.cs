/*
 * Immutable MediatR request that carries a page id string and an action Guid, both fixed at
 * construction, and is answered with an AuthorisedToSubmitResponse.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class AuthorisedToSubmit : IRequest<AuthorisedToSubmitResponse>
    {
        public string PageId { get; }
        public Guid ActionId { get; }

        public AuthorisedToSubmit(string pageId, Guid actionId)
        {
            PageId = pageId;
            ActionId = actionId;
        }

    }
}
