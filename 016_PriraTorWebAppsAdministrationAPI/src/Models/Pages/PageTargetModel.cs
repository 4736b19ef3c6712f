/*
 * Targets a page by Id or a Lookup string, with a LookupIsId flag that defaults to false.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Pages
{
    public class PageTargetModel
    {
        public string? Id { get; set; }

        public string? Lookup { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool LookupIsId { get; set; } = false;
    }
}
