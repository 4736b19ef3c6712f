/*
 * Lookup request holding the form's field values and the text to search for.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class LookupRequest
    {
        public Dictionary<string, string> Fields { get; set; }

        public string SearchValue { get; set; }
    }
}
