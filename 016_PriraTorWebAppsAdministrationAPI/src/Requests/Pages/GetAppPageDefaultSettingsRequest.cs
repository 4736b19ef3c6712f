/*
 * Parameterless MediatR request whose handler returns the admin default page settings model.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class GetAppPageDefaultSettingsRequest : IRequest<AdminAppPageDefaultSettingsModel>
    {
    }
}
