/*
 * Empty MediatR request message; its handler answers with a MenuModel.
 */
using PriraTor.WebApps.Web.Models.Shared;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Home
{
    public class HomePageRequest : IRequest<MenuModel>
    {

    }
}
