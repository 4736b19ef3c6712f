/*
 * Two MediatR handlers read and write the group sync configuration held in the SettingsManager
 * cache. The getter always reports the current authentication provider and returns the stored
 * configuration mapped to an API model, or an empty model matching the provider when nothing is
 * stored. The setter maps the incoming model back to a configuration object, replaces the cached
 * one and saves. Each handler builds its own static mapper from the same profile.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig;
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig.Azure;
using PriraTor.WebApps.Administration.Infrastructure;
using static PriraTor.WebApps.Administration.Infrastructure.Models.AuthenticationSettings;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.Azure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GroupSync.Handlers;

public class GetSyncConfigRequestHandler : IRequestHandler<GetSyncConfigRequest, GroupSyncConfigModel>
{
    private readonly SettingsManager _settingsManager;

    private static IMapper createMapper() {
        return new MapperConfiguration(cfg => {
            cfg.AddProfile<AdministrationGroupSyncConfigProfile>();
        }).CreateMapper();
    }
    /// <summary>
    /// Built once per handler type on first use and shared by all its instances.
    /// </summary>
    private static readonly IMapper _mapper = createMapper();

    public GetSyncConfigRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<GroupSyncConfigModel> Handle(GetSyncConfigRequest request, CancellationToken cancellationToken)
    {
        var res = new GroupSyncConfigModel();
        // The provider name is set first, so it is present whichever branch fills Config.
        res.AuthenticationProviderType = _settingsManager.Cached.AuthenticationSettings.Provider.ToString();

        if (_settingsManager.Cached.UserGroupConfiguration.SyncConfig != null)
        {
            res.Config = _mapper.Map<GroupSyncModel>(_settingsManager.Cached.UserGroupConfiguration.SyncConfig);
        }
        else
        {
            // With no saved configuration, an empty model of the type matching the provider is
            // returned, so callers still get a config of the right shape; any provider other than
            // ActiveDirectory or Azure throws ArgumentOutOfRangeException.
            switch (_settingsManager.Cached.AuthenticationSettings.Provider)
            {
                case AuthenticationProviders.ActiveDirectory:
                    res.Config = new ADSyncModel();
                    break;
                case AuthenticationProviders.Azure:
                    res.Config = new AzureSyncModel();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(
                        "Unsupported authentication provider"
                    );
            }

        }
        return res;
    }
}

public class SetSyncConfigRequestHandler : IRequestHandler<SetSyncConfigRequest>
{
    private readonly SettingsManager _settingsManager;

    private static IMapper createMapper() {
        return new MapperConfiguration(cfg => {
            cfg.AddProfile<AdministrationGroupSyncConfigProfile>();
        }).CreateMapper();
    }
    private static readonly IMapper _mapper = createMapper();

    public SetSyncConfigRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Handle(SetSyncConfigRequest request, CancellationToken cancellationToken)
    {
        // The mapped object replaces the cached configuration as a whole rather than being merged
        // into it.
        var config = _mapper.Map<GroupSyncConfiguration>(request.Config);
        _settingsManager.Cached.UserGroupConfiguration.SyncConfig = config;
        // Save runs after the cache is updated, so the persisted settings include the new
        // configuration.
        await _settingsManager.Save(true);
    }
}
