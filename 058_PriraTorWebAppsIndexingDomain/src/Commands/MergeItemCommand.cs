/*
 * MediatR request with no response value, asking that the items in Sources be merged into the item
 * TargetId; Sources keeps the caller's sequence as passed.
 */
using MediatR;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Indexing.Domain.Commands
{
    public class MergeItemCommand : IRequest
    {
        public Guid TargetId { get; }
        public IEnumerable<Guid> Sources { get; }

        public MergeItemCommand(Guid targetId, IEnumerable<Guid> sources)
        {
            TargetId = targetId;
            Sources = sources;
        }

    }
}
