/*
 * Carries a list of page models to its handler and gets a list of page models back.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class SetPagesOrderRequest : IRequest<List<AppPageModel>>
    {
        public SetPagesOrderRequest(List<AppPageModel> pages)
        {
            Pages = pages;
        }

        public List<AppPageModel> Pages { get; }
    }
}
