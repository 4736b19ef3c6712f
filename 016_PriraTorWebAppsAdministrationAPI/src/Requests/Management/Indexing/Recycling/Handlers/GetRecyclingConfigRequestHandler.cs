// Written for the build: the handler of GetRecyclingConfigRequest (not shipped), the read beside the shipped
// SetRecyclingConfigRequestHandler; with no recycling section stored it answers the section's defaults.
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.IndexingRecycling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers;

public class GetRecyclingConfigRequestHandler : IRequestHandler<GetRecyclingConfigRequest, RecyclingConfigModel>
{
    private readonly SettingsManager _settingsManager;

    public GetRecyclingConfigRequestHandler(SettingsManager settingsManager) => _settingsManager = settingsManager;

    public Task<RecyclingConfigModel> Handle(GetRecyclingConfigRequest request, CancellationToken cancellationToken)
    {
        var configuration = _settingsManager.Cached.IndexingRecyclingConfiguration ?? new IndexingRecyclingConfiguration();
        return Task.FromResult(new RecyclingConfigModel { Enabled = configuration.Enabled, DaysToKeep = configuration.KeepForXDays });
    }
}
