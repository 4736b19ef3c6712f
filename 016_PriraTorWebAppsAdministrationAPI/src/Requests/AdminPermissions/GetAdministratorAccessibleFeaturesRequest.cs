/*
 * MediatR request without data whose handler returns a list of AccessibleFeatureOption items.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

public class GetAdministratorAccessibleFeaturesRequest : IRequest<List<AccessibleFeatureOption>>
{
}
