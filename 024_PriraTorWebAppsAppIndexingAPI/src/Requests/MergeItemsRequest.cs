/*
 * Builds a merge request from target item ids and a source id given as text; the handler answers
 * with a list of ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class MergeItemsRequest : IRequest<List<Guid>>
    {
        public MergeItemsRequest(Guid[] itemIds, string sourceItemId, string filter = null)
        {
            // Copies the array into a list; a null array makes ToList throw ArgumentNullException.
            ItemIds = itemIds.ToList();
            SourceItemId = parseItemId(sourceItemId);
            Filter = filter;
        }

        public List<Guid> ItemIds { get; }

        public Guid SourceItemId { get; }

        public string Filter { get; set; }

        private Guid parseItemId(string itemId)
        {
            // Text that is not a valid Guid, null included, fails TryParse and raises an
            // ArgumentException naming the text, so construction fails.
            if (!Guid.TryParse(itemId, out var itemGuid))
            {
                throw new ArgumentException($"Cannot parse id {itemId}", nameof(itemId));
            }

            return itemGuid;
        }
    }
}
