/*
 * MediatR request with no response value, naming by ItemId the item whose file is removed.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.Indexing.Domain.Commands
{
    public class RemoveItemFileCommand : IRequest
    {
        public Guid ItemId { get; }

        public RemoveItemFileCommand(Guid itemId)
        {
            ItemId = itemId;
        }
    }
}
