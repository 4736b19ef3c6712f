/*
 * Handler that returns one page of enabled user groups, optionally filtered by name or
 * description, together with counts for the filtered and the total enabled sets.
 */
using PriraTor.WebApps.Administration.API.Models.Groups;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using AutoMapper;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class GetUserGroupsRequestHandler : IRequestHandler<GetUserGroupsRequest, GetUserGroupsResponse>
{
    private readonly SettingsManager _settingsManager;

    public GetUserGroupsRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationGroupProfile>();
    }).CreateMapper();
    
    public async Task<GetUserGroupsResponse> Handle(GetUserGroupsRequest request, CancellationToken cancellationToken)
    {
        var pageSize = request.PageSize;
        // Pages start at 1: with Page 3 and PageSize 20, skip is 40 and the page holds groups 41
        // to 60. Page 0 gives a negative skip, which Skip treats as zero.
        var skip = (request.Page - 1) * request.PageSize;

        var fetchedGroups = _settingsManager.Cached.UserGroupConfiguration.Groups
            .Where(y => y.Enabled);
        
        var filteredGroups = fetchedGroups
            .Where(y => FilterGroup(y, request.Filter));
        
        var foundGroups = filteredGroups
            .Skip(skip)
            .Take(pageSize)
            .ToList();

        var users = Mapper.Map<List<UserGroupModel>>(foundGroups);

        // Sorting happens after paging, so it orders only the groups on this page, not the whole
        // filtered list.
        users = users.OrderBy(y => y.Name).ToList();

        // The queries are deferred, so each Count re-runs the filters over the cached list; Count
        // is the filtered total and TotalCount is all enabled groups.
        return new GetUserGroupsResponse
        {
            Groups = users,
            Count = filteredGroups.Count(),
            TotalCount = fetchedGroups.Count()
        };
    }

    /// <summary>
    /// An empty or whitespace filter matches everything; otherwise it is a case-insensitive
    /// substring match on Name or Description, and a null field never matches.
    /// </summary>
    private bool FilterGroup(UserGroup group, string filter) {
        if (string.IsNullOrWhiteSpace(filter)) {
            return true;
        }

        if (group.Name?.Contains(filter, StringComparison.InvariantCultureIgnoreCase) == true) {
            return true;
        }

        if (group.Description?.Contains(filter, StringComparison.InvariantCultureIgnoreCase) == true) {
            return true;
        }

        return false;
    }
}
