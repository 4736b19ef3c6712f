/*
 * Request and result shapes for querying lookup grid data: the request holds field values, and
 * each result row holds a dictionary of properties. Every member must be set at creation and is
 * read-only afterwards.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Fields.LookupGrid
{
    public sealed class LookupGridDataQueryRequest
    {
        public required IReadOnlyDictionary<string, string> Fields { get; init; }
    }

    public sealed class LookupGridDataQueryResult
    {
        public required IReadOnlyList<LookupGridDataQueryResultRow> Rows { get; init; }
    }

    public sealed class LookupGridDataQueryResultRow
    {
        public required IReadOnlyDictionary<string, string> Properties { get; init; }
    }
}
