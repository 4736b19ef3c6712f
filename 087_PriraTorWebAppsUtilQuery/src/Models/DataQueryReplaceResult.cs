/*
 * Holds a query whose placeholder tokens have been swapped for parameter markers, with one name
 * and value pair per replaced token.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Util.Query.Models
{
    public class DataQueryReplaceResult
    {
        public string? Query { get; set; }
        public List<QueryParameter> Parameters { get; set; } = new ();

        public class QueryParameter
        {
            public string? Name { get; set; }
            public string? Value { get; set; }
        }
    }
}
