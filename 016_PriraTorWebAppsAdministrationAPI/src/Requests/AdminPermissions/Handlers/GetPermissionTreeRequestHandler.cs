/*
 * Returns the fixed accessible feature options from NorvetraPermissionList for any request and
 * ignores the request's contents. The method is async but contains no await.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

public class GetPermissionTreeRequestHandler : IRequestHandler<GetPermissionTreeRequest, List<AccessibleFeatureOption>>
{
    public async Task<List<AccessibleFeatureOption>> Handle(GetPermissionTreeRequest request, CancellationToken cancellationToken)
    {
        return NorvetraPermissionList.AllAccessibleFeatureOptions;
    }
}
