/*
 * Request carrying form field values, used when asking for search types.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class IntegrationSearchTypesPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }
}
