/*
 * Reorders the cached list of connection data queries to follow the ids given in the request, then
 * saves the settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries.Handlers
{
    public class ReorderDataQueryListHandler : IRequestHandler<ReorderDataQueryListRequest>
    {
        private readonly SettingsManager _settingsManager;

        public ReorderDataQueryListHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task Handle(ReorderDataQueryListRequest request, CancellationToken cancellationToken)
        {
            IEnumerable<ConnectionDataQuery> connections = _settingsManager.Cached.ConnectionDataQueries;
            // When HasValues reports no queries, nothing is reordered or saved.
            if (connections.HasValues())
            {
                // The list returned by SortById replaces the cached list before Save runs, so Save
                // writes the new order.
                _settingsManager.Cached.ConnectionDataQueries = connections.SortById(request.Ids).ToList();
                await _settingsManager.Save();
            }
        }
    }
}
