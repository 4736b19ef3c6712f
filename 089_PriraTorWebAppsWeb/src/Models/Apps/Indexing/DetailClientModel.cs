/*
 * State handed to the browser-side detail page, serialised with Newtonsoft.Json: the page and
 * queue, the item, the viewer and display settings, and the optional source queue and filter.
 */
using Newtonsoft.Json;
using System;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    [JsonObject]
    public class DetailClientModel
    {
        public string PageId { get; set; }

        public Guid QueueId { get; set; }

        public DetailItemModel Item { get; set; }

        public ViewerConfigurationModel Viewer { get; set; }

        public PageDisplayModel PageDisplay { get; set; }

        public ItemStateModel ItemState { get; set; }

        public Guid? SourceQueueId { get; set; }

        public string Filter { get; set; }
    }
}
