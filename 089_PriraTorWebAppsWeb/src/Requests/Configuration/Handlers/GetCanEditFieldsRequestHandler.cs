/*
 * Reports whether the current user may edit fields in the front end. The answer is true only for
 * an authenticated principal while GeneralSettings.EnableFrontEndFieldEditing is on in the
 * injected SettingsModel. Identity is read without a null check, so the principal must carry one.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Configuration.Handlers;

public class GetCanEditFieldsRequestHandler : IRequestHandler<GetCanEditFieldsRequest, bool>
{
    private readonly SettingsModel _settingsModel;
    private readonly IPrincipal _user;
    
    public GetCanEditFieldsRequestHandler(SettingsModel settingsModel, IPrincipal user)
    {
        _settingsModel = settingsModel;
        _user = user;
    }

    public async Task<bool> Handle(GetCanEditFieldsRequest request, CancellationToken cancellationToken)
    {
        return _user.Identity!.IsAuthenticated && _settingsModel.GeneralSettings.EnableFrontEndFieldEditing;
    }
}
