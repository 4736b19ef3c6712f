/*
 * Returns every global placeholder as an API model. It reads them from an injected SettingsModel
 * rather than through SettingsManager, and converts them with a mapper built from
 * AdministratorGeneralSettingsProfile.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.GlobalPlaceholders;
using PriraTor.WebApps.Administration.API.Requests.General.Handlers;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GlobalPlaceholders.Handlers;

public class
    GetGlobalPlaceholdersRequestHandler : IRequestHandler<GetGlobalPlaceholdersRequest, GlobalPlaceholderModel[]>
{
    private readonly SettingsModel _settingsModel;
    private readonly IMapper _mapper = new MapperConfiguration(expression => expression.AddProfile<AdministratorGeneralSettingsProfile>()).CreateMapper();

    public GetGlobalPlaceholdersRequestHandler(SettingsModel settingsModel)
    {
        _settingsModel = settingsModel;
    }

    /// <summary>
    /// The mapping runs synchronously and nothing is awaited. An empty placeholder list maps to an
    /// empty array.
    /// </summary>
    public async Task<GlobalPlaceholderModel[]> Handle(GetGlobalPlaceholdersRequest request,
        CancellationToken cancellationToken)
    {
        return _mapper.Map<GlobalPlaceholderModel[]>(_settingsModel.GlobalPlaceholderConfiguration.GlobalPlaceholders);
    }
}
