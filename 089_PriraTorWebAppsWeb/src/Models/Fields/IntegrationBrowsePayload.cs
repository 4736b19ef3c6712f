/*
 * Request for browsing an integration from a given node, with the form's current field values.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class IntegrationBrowsePayload
    {
        public string NodeId { get; set; }

        public Dictionary<string, string> Fields { get; set; }
    }
}
