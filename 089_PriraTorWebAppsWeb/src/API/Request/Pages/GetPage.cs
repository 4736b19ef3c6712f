/*
 * Asks MediatR for one page's detail, identified by a string id set at construction.
 */
using PriraTor.WebApps.Web.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Web.API.Request.Pages
{
    public class GetPage : IRequest<PageDetail>
    {
        public string Id { get; }

        public GetPage(string id)
        {
            Id = id;
        }
    }
}
