/*
 * MediatR command for moving an item using the posted form values, answered with a string;
 * SourceQueueId can be set after construction.
 */
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class MoveItem : IRequest<string>
    {
        public MoveItem(Guid itemId, IFormCollection formCollection)
        {
            ItemId = itemId;
            Collection = formCollection;
        }

        public Guid ItemId { get; }

        public IFormCollection Collection { get; }

        public string? Filter { get; }

        public Guid? SourceQueueId { get; set; }
    }
}
