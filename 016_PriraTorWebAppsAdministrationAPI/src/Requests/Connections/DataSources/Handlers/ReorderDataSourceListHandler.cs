/*
 * Reorders the cached data source list by the requested ids. When HasValues holds for the list,
 * the output of SortById with request.Ids is turned into a new list by ToList, replaces the cached
 * list, and Save is awaited. Otherwise nothing is changed or saved.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers
{
    public class ReorderDataSourceListHandler : IRequestHandler<ReorderDataSourceListRequest>
    {
        private readonly SettingsManager _settingsManager;

        public ReorderDataSourceListHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task Handle(ReorderDataSourceListRequest request, CancellationToken cancellationToken)
        {
            var source = _settingsManager.Cached.ConnectionDataSources;

            if(source.HasValues())
            {
                _settingsManager.Cached.ConnectionDataSources = source.SortById(request.Ids).ToList();
                await _settingsManager.Save();
            }
        }
    }
}
