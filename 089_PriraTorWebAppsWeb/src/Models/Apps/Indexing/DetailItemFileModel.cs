/*
 * One file attached to an item on the detail page, with an Include flag and an optional parent
 * file id.
 */
using Newtonsoft.Json;
using System;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    [JsonObject]
    public class DetailItemFileModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public bool Include { get; set; }

        public Guid? Parent { get; set; }
    }
}
