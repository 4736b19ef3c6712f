/*
 * Asks a handler to run a hook action on an item and return its response, optionally scoped to a
 * page and carrying event metadata.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class HandleHookActionRequest : IRequest<HookActionResponse>
    {
        /// <summary>
        /// Page id and event metadata default to null when omitted.
        /// </summary>
        public HandleHookActionRequest(Guid itemId,
            HookActionType action,
            string pageId = null,
            IMetadataCollection eventMetadata = null)
        {
            ItemId = itemId;
            Action = action;
            PageId = pageId;
            EventMetadata = eventMetadata;
        }

        // The web app (089) hands the event metadata as a collection it builds, under the name metadata.
        public HandleHookActionRequest(Guid itemId, HookActionType action, string pageId, MetadataCollection metadata)
            : this(itemId, action, pageId, (IMetadataCollection)metadata)
        {
        }

        public Guid ItemId { get; set; }
        
        public string PageId { get; set; }
        
        /// <summary>
        /// Has no setter, so the event metadata can only be supplied through a constructor, while
        /// item id, page id and action can still be changed later.
        /// </summary>
        public IMetadataCollection EventMetadata { get; }

        public HookActionType Action { get; set; }
    }
}
