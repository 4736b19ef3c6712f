/*
 * MediatR request that wraps an ExecuteSearchRequest model, set once at construction, and is
 * answered with SearchResults.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;


namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class ExecuteSearch: IRequest<SearchResults>
    {
        public ExecuteSearch(ExecuteSearchRequest model)
        {
            this.Model = model;
        }

        public ExecuteSearchRequest Model { get; }
    }
}
