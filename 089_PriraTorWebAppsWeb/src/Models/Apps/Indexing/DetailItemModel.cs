/*
 * Item data shown on the detail page: its files, history, processors and notes, plus a flag saying
 * whether its latest action failed.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    [JsonObject]
    public class DetailItemModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// These arrays are typed with models from the indexing API namespace, except Files, which
        /// uses the web-side file model.
        /// </summary>
        public DetailItemFileModel[] Files { get; set; }

        public HistoryEvent[] History { get; set; }

        public ItemProcessor[] Processors { get; set; }

        public ItemNote[] Notes { get; set; }

        public bool LatestActionFailed { get; set; }
    }
}
