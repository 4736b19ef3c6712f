/*
 * MediatR request to claim an item for a given principal, with a settable Locking flag. Its
 * response reports, through two flags, whether the item was already claimed or not found.
 */
using System;
using System.Security.Principal;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class ClaimItemRequest : IRequest<ClaimItemResponse>
    {
        public Guid ItemId { get; }
        public bool Locking { get; set; }

        public IPrincipal User { get; }

        public ClaimItemRequest(Guid itemId, IPrincipal user)
        {
            ItemId = itemId;
            User = user;
        }
    }

    public class ClaimItemResponse
    {
        public bool AlreadyClaimed { get; set; }
        public bool NotFound { get; set; }
    }
}
