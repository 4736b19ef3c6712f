/*
 * MediatR handler that fetches ID counters from the authority service and maps them into a
 * response for the administration API. It checks the cached settings' Enabled flag first. When the
 * integration is enabled, it awaits the service, copies the counters into a new list through a
 * static mapper built from the shared profile, and pairs them with a link to the server's counters
 * page. It returns null both when the integration is disabled and when the service yields no
 * counters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.AuthorityServer;


namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Actions.AuthorityServer.Handlers
{
    public class GetAuthorityServerIDCountersHandler : IRequestHandler<GetAuthorityServerIDCountersRequest,
        AuthorityServerCountersResponse>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IAuthorityServerService _authorityServerService;
        /// <summary>
        /// Built once and shared by every instance of this handler; the profile supplies the
        /// DTO-to-model maps.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<AuthorityServerProfile>();
        }).CreateMapper();


        public GetAuthorityServerIDCountersHandler(SettingsManager settingsManager, IAuthorityServerService authorityServerService)
        {
            _settingsManager = settingsManager;
            _authorityServerService = authorityServerService;
        }

        public async Task<AuthorityServerCountersResponse> Handle(GetAuthorityServerIDCountersRequest request,
            CancellationToken cancellationToken)
        {
            if (_settingsManager.Cached.AuthorityServerSettings.Enabled)
            {
                var authServerCounters = new List<AuthorityServerIDCounter>();
                var idCounters = await _authorityServerService.GetIDCounters();
                if(idCounters != null)
                {
                    // Fills the list created above from a materialised copy of the service result.
                    Mapper.Map(idCounters.ToList(),authServerCounters);

                    // TrimEnd drops any trailing slashes so the fragment joins with a single
                    // slash: a Url of "server/" gives "server/#/counters".
                    return new AuthorityServerCountersResponse
                    {
                        Counters = authServerCounters,
                        EditUrl = _settingsManager.Cached.AuthorityServerSettings.Url.TrimEnd('/') + "/#/counters",
                    };
                }
            }
            
            // Null covers both a disabled integration and a null counter result, and does not tell
            // the two apart.
            return null;
        }
    }
}
