/*
 * Answers the MediatR request for administrator permissions. It maps the cached settings'
 * AdminPermissions into an AdminPermissionsModel, then has the post-map strategy rehydrate the
 * model's user entries before returning it.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

public class GetAdministratorSettingsRequestHandler : IRequestHandler<GetAdministratorSettingsRequest, AdminPermissionsModel>
{
    private readonly SettingsManager _settingsManager;
    private readonly IPermissionsPostMapStrategy _permissionsPostMapStrategy;

    /// <summary>
    /// Each handler instance builds its own AutoMapper configuration from the permission settings
    /// profile when it is constructed.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(expression => { expression.AddProfile<AdministratorPermissionSettingsProfile>(); })
        .CreateMapper();

    public GetAdministratorSettingsRequestHandler(SettingsManager settingsManager,
        IPermissionsPostMapStrategy permissionsPostMapStrategy)
    {
        _settingsManager = settingsManager;
        _permissionsPostMapStrategy = permissionsPostMapStrategy;
    }

    public async Task<AdminPermissionsModel> Handle(GetAdministratorSettingsRequest request, CancellationToken cancellationToken)
    {
        // Reads the cached settings rather than loading them again, so the result reflects
        // whatever the settings manager last cached.
        var settings = _settingsManager.Cached;

        var adminModel = _mapper.Map<AdminPermissionsModel>(settings.AdminPermissions);

        // Rehydration is awaited after mapping, so the returned model's Users already include its
        // changes.
        await _permissionsPostMapStrategy.RehydrateAdminPermissions(adminModel.Users);

        return adminModel;
    }
}
