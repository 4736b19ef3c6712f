/*
 * Asks a MediatR handler for a page's indexing configuration, passing the page id together with
 * the calling principal; both are fixed at construction.
 */
using System.Security.Principal;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetPageConfigurationRequest : IRequest<IndexingPageConfiguration>
    {
        public GetPageConfigurationRequest(string pageId, IPrincipal user)
        {
            PageId = pageId;
            User = user;
        }

        public string PageId { get; }
        
        public IPrincipal User { get; }
    }
}
