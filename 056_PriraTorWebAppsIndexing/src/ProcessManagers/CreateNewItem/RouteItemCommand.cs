/*
 * Carries the request to move one item to another queue; the ids are fixed at construction, while
 * the user and optional comments are set afterwards.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem
{
    internal class RouteItemCommand : IRequest
    {
        public Guid ItemId { get; }
        public Guid TargetQueue { get; }
        public string UserId { get; set; }
        public string? Comments { get; set; }

        public RouteItemCommand(Guid itemId, Guid targetQueue)
        {
            ItemId = itemId;
            TargetQueue = targetQueue;
        }
    }
}
