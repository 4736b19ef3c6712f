/*
 * MediatR command carrying the submitted authentication settings; its handler applies and saves
 * them, then returns Unit.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication;

public class SetProviderSettings : IRequest<Unit>
{
    public SetProviderSettings(AdminAuthenticationSettings settings)
    {
        Settings = settings;
    }

    public AdminAuthenticationSettings Settings { get; }
}
