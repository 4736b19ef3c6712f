/*
 * MediatR request answered with a SearchSet, carrying a page id that stays null when omitted.
 */
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class SearchParameters : IRequest<SearchSet>
    {
        public SearchParameters(string pageId = null)
        {
            PageId = pageId;
        }
        public string PageId { get; }
    }
}
