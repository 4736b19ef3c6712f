/*
 * One node returned when browsing an integration. Nullable flags mean a value was not given, and
 * Properties holds the node's values as key/value pairs.
 */
using PriraTor.IntegrationServices.Client;
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class ResponseBrowseNode
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool? CanSelect { get; set; }

        public bool? IsContainer { get; set; }

        public bool? HasChildren { get; set; }

        public string ParentId { get; set; }

        public string ParentName { get; set; }

        public IEnumerable<KeyValuePair<string, string>> Properties { get; set; }
    }
}
