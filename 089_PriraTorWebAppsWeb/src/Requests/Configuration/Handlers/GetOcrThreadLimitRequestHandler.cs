/*
 * Returns the OCR thread limit directly from ConfigurationService.GetOcrThreadsLimit. Unlike the
 * other configuration handlers, it applies no authentication gate, so every caller gets the same
 * configured value.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Configuration.Handlers;

public class GetOcrThreadLimitRequestHandler: IRequestHandler<GetOcrThreadLimitRequest, int>
{
    
    public GetOcrThreadLimitRequestHandler(ConfigurationService configurationService, IPrincipal user)
    {
        _configurationService = configurationService;
        _user = user;
    }

    private readonly ConfigurationService _configurationService;
    private readonly IPrincipal _user;
    
    
    public async Task<int> Handle(GetOcrThreadLimitRequest request, CancellationToken cancellationToken)
    {
        return  _configurationService.GetOcrThreadsLimit();
    }

    
}
