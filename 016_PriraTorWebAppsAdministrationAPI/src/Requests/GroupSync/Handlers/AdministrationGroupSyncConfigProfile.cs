/*
 * AutoMapper profile that maps group sync settings both ways between API models and stored
 * configuration types. A base map links GroupSyncModel and GroupSyncConfiguration, and the Azure
 * and AD subtypes are registered on top of it, each together with its per-entry map.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig;
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig.Azure;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.AD;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.Azure;

namespace PriraTor.WebApps.Administration.API.Requests.GroupSync.Handlers;

internal class AdministrationGroupSyncConfigProfile : Profile
{
    public AdministrationGroupSyncConfigProfile()
    {
        addConfigMaps();
    }

    private void addConfigMaps()
    {
        CreateMap<GroupSyncModel, GroupSyncConfiguration>()
            .ReverseMap();
            
        addAuthenticationMap<AzureSyncModel, AzureSyncConfiguration>();
        CreateMap<AzureSyncEntryConfig, AzureSyncEntryModel>()
            .ReverseMap();
            
        addAuthenticationMap<ADSyncModel, ADSyncConfiguration>();
        CreateMap<ADSyncEntryConfig, ADSyncEntryModel>()
            .ReverseMap();
    }

    /// <summary>
    /// Registers a derived pair in both directions and includes the base map each way, so base
    /// members are mapped for the subtype without repeating their configuration.
    /// </summary>
    private void addAuthenticationMap<TModel, TType>() where TModel : GroupSyncModel where TType: GroupSyncConfiguration
    {
        CreateMap<TModel, TType>()
            .IncludeBase<GroupSyncModel, GroupSyncConfiguration>()
            .ReverseMap()
            .IncludeBase<GroupSyncConfiguration, GroupSyncModel>();
    }
}
