/*
 * Holds a query string together with named parameter values. The constructor starts Parameters as
 * an empty list, so entries can be added straight away.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{

    public class LookupReplaceResult
    {
        public string Query { get; set; }
        public List<LookupParameter> Parameters { get; set; }

        public LookupReplaceResult()
        {
            Parameters = new List<LookupParameter>(); 
        }

        public class LookupParameter
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

    }
}
