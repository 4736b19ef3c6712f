/*
 * Parameterless MediatR request answered with a list of app page models.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class GetAppPagesRequest : IRequest<List<AppPageModel>>
    {
    }
}
