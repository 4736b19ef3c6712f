/*
 * Handler that creates or updates a user group in the cached settings. A group whose id matches
 * the request is updated in place; otherwise a new group is mapped, given a fresh id and added.
 * Settings are then saved and the indexing permission cache is cleared.
 */
using PriraTor.WebApps.Administration.API.Models.Groups;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.IndexingPermissions;
using AutoMapper;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class CreateUpdateUserGroupRequestHandler : IRequestHandler<CreateUpdateUserGroupRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly IIndexingPermissionCache _indexingPermissionCache;
    
    public CreateUpdateUserGroupRequestHandler( SettingsManager settingsManager, IIndexingPermissionCache indexingPermissionCache)
    {
        _settingsManager = settingsManager;
        _indexingPermissionCache = indexingPermissionCache;
    }

    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationGroupProfile>();
    }).CreateMapper();
    
    public async Task Handle(CreateUpdateUserGroupRequest request, CancellationToken cancellationToken)
    {
        var group = _settingsManager
            .Cached.UserGroupConfiguration.Groups
            .Where(y => y.Id == request.UserGroup.Id)
            .FirstOrDefault();

        if (group != null)
        {
            // Maps onto the existing object, so the instance in the list is changed rather than
            // replaced.
            Mapper.Map(request.UserGroup, group);
        }
        else
        {
            group = Mapper.Map<Infrastructure.Models.UserGroups.UserGroup>(request.UserGroup);
            // The new id replaces whatever id the request carried, so an unknown id never becomes
            // a stored id.
            group.Id = Guid.NewGuid();
            _settingsManager.Cached.UserGroupConfiguration.Groups
                .Add(group);
        }
        
        await _settingsManager.Save(true);
        await _indexingPermissionCache.ClearPermissions();
    }
}
