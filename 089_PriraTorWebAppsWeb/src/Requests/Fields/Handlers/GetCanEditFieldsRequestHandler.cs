/*
 * Reports whether front-end field editing is enabled, taken directly from the general settings.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

public class GetCanEditFieldsRequestHandler: IRequestHandler<GetCanEditFieldsRequest, bool>
{
    private readonly SettingsModel _settingsModel;
    
    public GetCanEditFieldsRequestHandler(SettingsModel settingsModel)
    {
        _settingsModel = settingsModel;
    }

    /// <summary>
    /// The request's contents are not consulted, so every caller receives the same global setting
    /// value.
    /// </summary>
    public async Task<bool> Handle(GetCanEditFieldsRequest request, CancellationToken cancellationToken)
    {
        return _settingsModel.GeneralSettings.EnableFrontEndFieldEditing;
    }
}
