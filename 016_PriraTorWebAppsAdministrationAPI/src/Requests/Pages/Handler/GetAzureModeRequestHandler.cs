/*
 * Answers GetAzureModeRequest with the IsAzureMode flag of the injected ConfigurationService, read
 * again on each call, so the answer follows that service's current value.
 */
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler;

public class GetAzureModeRequestHandler : IRequestHandler<GetAzureModeRequest, bool>
{
    private readonly ConfigurationService _configurationService;

    public GetAzureModeRequestHandler(ConfigurationService configurationService)
    {
        _configurationService = configurationService;
    }
    
    /// <summary>
    /// Returns straight away without awaiting anything; the request and cancellation token play no
    /// part in the result.
    /// </summary>
    public async Task<bool> Handle(GetAzureModeRequest request, CancellationToken cancellationToken)
    {
        return _configurationService.IsAzureMode;
    }
}
