/*
 * Sealed MediatR request answered with a LookupGridDataQueryResult. All three properties are
 * required, so the compiler rejects any object initializer that omits one.
 */
using System.Collections.Generic;
using MediatR;
using PriraTor.WebApps.Web.Models.Fields.LookupGrid;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    /// <summary>
    /// Requests the remote grid data from the lookup grid
    /// </summary>
    public sealed class LookupGridDataQueryRequest : IRequest<LookupGridDataQueryResult>
    {
        public required string PageId
        {
            get;
            init;
        }

        public required string FieldId
        {
            get;
            init;
        }

        /// <summary>
        /// Read-only map from string keys to string values. Because it is init-only, it cannot be
        /// replaced once the request is built.
        /// </summary>
        public required IReadOnlyDictionary<string, string> Fields
        {
            get;
            init;
        }
    }
}
