/*
 * MediatR request that wraps one GeneralAdminSettings instance, set once in the constructor. Its
 * response type is also GeneralAdminSettings.
 */
using PriraTor.WebApps.Administration.API.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General;

public class SetGeneralSettingsRequest : IRequest<GeneralAdminSettings>
{
    public SetGeneralSettingsRequest(GeneralAdminSettings settings)
    {
        Settings = settings;
    }

    public GeneralAdminSettings Settings { get; }
}
