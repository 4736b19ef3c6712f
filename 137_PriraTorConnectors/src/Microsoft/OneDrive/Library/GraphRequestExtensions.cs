/*
 * Builds Microsoft Graph $search queries on user collections. Term wraps one field and value in
 * double quotes and escapes quotes inside the value. Search adds the query option and the header
 * to the same request and returns it for chaining. The And and Or forms join several terms with
 * the given keyword.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    /// <summary>
    /// The "contains" searches OneDriveClient runs on users: Graph's $search with "property:value" terms (joined with
    /// AND or OR), which needs the ConsistencyLevel: eventual header.
    /// </summary>
    internal static class GraphRequestExtensions
    {
        /// <summary>
        /// Example: field mail and value a"b give "mail:a\"b" in quotes. A null value gives
        /// "mail:", because null concatenates as empty.
        /// </summary>
        private static string Term(string field, string value) => "\"" + field + ":" + value?.Replace("\"", "\\\"") + "\"";

        private static IGraphServiceUsersCollectionRequest Search(IGraphServiceUsersCollectionRequest request, string search)
        {
            request.QueryOptions.Add(new QueryOption("$search", search));
            return request.Header("ConsistencyLevel", "eventual");
        }

        public static IGraphServiceUsersCollectionRequest SearchContains(this IGraphServiceUsersCollectionRequest request, string field, string value)
            => Search(request, Term(field, value));

        /// <summary>
        /// With no conditions the joined text is empty, so $search is sent with an empty value.
        /// </summary>
        public static IGraphServiceUsersCollectionRequest SearchContainsAnd(this IGraphServiceUsersCollectionRequest request, IEnumerable<KeyValuePair<string, string>> conditions)
            => Search(request, string.Join(" AND ", conditions.Select(c => Term(c.Key, c.Value))));

        public static IGraphServiceUsersCollectionRequest SearchContainsOr(this IGraphServiceUsersCollectionRequest request, IEnumerable<KeyValuePair<string, string>> conditions)
            => Search(request, string.Join(" OR ", conditions.Select(c => Term(c.Key, c.Value))));
    }
}
