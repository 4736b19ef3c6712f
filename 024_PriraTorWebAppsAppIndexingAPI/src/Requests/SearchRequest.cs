/*
 * Wraps a free-text search model for the handler returning a search response; the model carries
 * the search term, the page ids to search, paging values and a sort string.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class SearchRequest : IRequest<SearchRequestResponse>
    {
        public SearchRequest(SearchRequestModel model)
        {
            this.Model = model;
        }

        public SearchRequestModel Model { get; }
    }

    public class SearchRequestModel
    {
        public string SearchTerm { get; set; }

        public string[] PageIds { get; set; }

        public int Page { get; set; }

        public int PageSize { get; set; }

        public string Sort { get; set; }
    }
}
