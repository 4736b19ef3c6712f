/*
 * Updates the indexing recycling settings by setting the Enabled flag and the KeepForXDays value
 * from the request model, then saves the settings.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.IndexingRecycling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers;

public class SetRecyclingConfigRequestHandler : IRequestHandler<SetRecyclingConfigRequest>
{
    private readonly SettingsManager _settingsManager;
    
    public SetRecyclingConfigRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }
    
    public async Task Handle(SetRecyclingConfigRequest request, CancellationToken cancellationToken)
    {
        // A missing configuration section is created first, so the two assignments below never
        // dereference null.
        if (_settingsManager.Cached.IndexingRecyclingConfiguration is null)
            _settingsManager.Cached.IndexingRecyclingConfiguration = new IndexingRecyclingConfiguration();
        
        // Both values are written to the object reached through Cached before Save is called, so
        // they change there even if the save later fails.
        _settingsManager.Cached.IndexingRecyclingConfiguration.Enabled = request.Model.Enabled;
        _settingsManager.Cached.IndexingRecyclingConfiguration.KeepForXDays = request.Model.DaysToKeep;
        
        await _settingsManager.Save(true);
    }
}
