/*
 * Handler that looks up one user group by id in the cached settings and maps it to a
 * UserGroupModel.
 */
using PriraTor.WebApps.Administration.API.Models.Groups;
using PriraTor.WebApps.Administration.Infrastructure;
using AutoMapper;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class GetUserGroupRequestHandler : IRequestHandler<GetUserGroupRequest, UserGroupModel>
{
    private readonly SettingsManager _settingsManager;

    public GetUserGroupRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// Built once per handler type from AdministrationGroupProfile and shared across requests.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationGroupProfile>();
    }).CreateMapper();
    
    public async Task<UserGroupModel> Handle(GetUserGroupRequest request, CancellationToken cancellationToken)
    {
        var group = _settingsManager.Cached.UserGroupConfiguration.Groups
            .Where(y => y.Id == request.Id)
            .FirstOrDefault();

        // An unknown id yields null rather than an exception, so callers must check for it.
        if (group == null) {
            return null;
        }

        return Mapper.Map<UserGroupModel>(group);
    }
}
