/*
 * Parameterless MediatR request answered with a list of module models.
 */
using PriraTor.WebApps.Administration.API.Models.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class GetAppPageModulesRequest : IRequest<List<ModuleModel>>
    {
    }
}
