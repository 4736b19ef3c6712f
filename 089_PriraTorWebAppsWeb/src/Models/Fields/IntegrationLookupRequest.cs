/*
 * Request carrying form field values for an integration lookup.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class IntegrationLookupRequest
    {
        public Dictionary<string, string> Fields { get; set; }
    }
}
