/*
 * Wraps the search model given to the handler returning an indexing search response; the model
 * holds paging, a sort string, the page ids to search, a switch for processed items and a list of
 * constraints.
 */
using System.Collections.Generic;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class IndexingSearchRequest : IRequest<IndexingSearchRequestResponse>
    {
        public IndexingSearchRequest(IndexingSearchRequestModel model)
        {
            this.Model = model;
        }

        public IndexingSearchRequestModel Model { get; }
    }

    public class IndexingSearchRequestModel
    {
        public bool IncludeProcessed { get; set; }
        
        public int Page { get; set; }
        
        public string[] PageIds { get; set; }

        public int PageSize { get; set; }

        public string Sort { get; set; }

        /// <summary>
        /// Starts as an empty list, so a model built without constraints yields an empty list
        /// rather than null.
        /// </summary>
        public List<RIASearchConstraint> Constraints { get; set; } = new List<RIASearchConstraint>();
    }

    public class RIASearchConstraint
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }
}
