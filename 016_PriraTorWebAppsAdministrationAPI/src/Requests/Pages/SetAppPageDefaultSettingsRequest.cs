/*
 * Carries a default page settings model to its handler, which answers with a model of the same
 * type. The payload has only a getter, so it is fixed once constructed.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class SetAppPageDefaultSettingsRequest : IRequest<AdminAppPageDefaultSettingsModel>
    {
        public SetAppPageDefaultSettingsRequest(AdminAppPageDefaultSettingsModel adminAppPageDefaultSettingsModel)
        {
            AdminAppPageDefaultSettingsModel = adminAppPageDefaultSettingsModel;
        }

        public AdminAppPageDefaultSettingsModel AdminAppPageDefaultSettingsModel { get; }
    }
}
