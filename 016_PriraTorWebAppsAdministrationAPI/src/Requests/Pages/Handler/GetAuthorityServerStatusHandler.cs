/*
 * Reports the Authority Server's state for the dashboard. When the cached settings mark it
 * disabled, it returns at once with IsEnabled false and a status text. Otherwise it sends MediatR
 * requests for server info and, if info arrives, for table and ID counter counts. Any exception
 * from these calls is caught and its message stored in ErrorMessage, so such errors do not
 * propagate to the caller.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler;

public class GetAuthorityServerStatusHandler : IRequestHandler<GetAuthorityServerStatusRequest, GetAuthorityServerStatusModel>
{
    private readonly SettingsManager _settingManager;
    private readonly IMediator _mediator;
    
    public GetAuthorityServerStatusHandler(SettingsManager settingManager, IMediator mediator)
    {
        _settingManager = settingManager;
        _mediator = mediator;
    }

    public async Task<GetAuthorityServerStatusModel> Handle(GetAuthorityServerStatusRequest request, CancellationToken cancellationToken)
    {
        var response = new GetAuthorityServerStatusModel();
        
        if (!_settingManager.Cached.AuthorityServerSettings.Enabled)
        {
            response.IsEnabled = false;
            response.Status = "Authority Server hasn't been configured.";
            
            return response;
        }

        try
        {
            response.IsEnabled = true;
            
            var authorityServerInfo = await _mediator.Send(new GetServerInfoRequest(), cancellationToken);
            // Url is set only after the info request returns. An exception from that request
            // therefore leaves Url unset while IsEnabled stays true.
            response.Url = _settingManager.Cached.AuthorityServerSettings.Url;
 
            if (authorityServerInfo != null)
            {
                response.AuthorityServerInfo = authorityServerInfo;
                
                // Get Authority Server tables
                var authorityServerTables = await _mediator.Send(new GetAuthorityServerTablesRequest(), cancellationToken);
                // The table and counter requests run only when info was retrieved. A null result
                // from either leaves its count unset.
                if (authorityServerTables != null)
                    response.AuthorityServerTables = authorityServerTables.Tables.Count();
            
                // Get Authority Server ID Counters
                var authorityServerAutonumSeeds = await _mediator.Send(new GetAuthorityServerIDCountersRequest(), cancellationToken);
                if (authorityServerAutonumSeeds != null)
                    response.AuthorityServerIDCounters = authorityServerAutonumSeeds.Counters.Count();
            }
            else
            {
                response.Status = "Unable to retrieve Authority Server information";
            }
        }
        catch (Exception ex)
        {
            // Only the message is kept. The stack trace is dropped and Status is not set on this
            // path.
            response.ErrorMessage = ex.Message;            
        }
        
        return response;
    }
}
