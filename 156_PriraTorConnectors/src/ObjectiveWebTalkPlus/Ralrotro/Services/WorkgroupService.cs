/*
 * Lists and looks up the child workgroups of a parent id by building a search query for the cached
 * workgroup repository. GetChildren and FindChildByName share FindChildrenCore, which asks for at
 * most 200 rows. GetChildren drops disabled or hidden entries with a logged warning, while
 * FindChildByName throws for them.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Services;

internal class WorkgroupService
{
    /// <summary>
    /// Used by FindChildrenCore in a "Work to be Allocated" "is not" clause to leave this entry out
    /// of every child search.
    /// </summary>
    private const string TOP_LEVEL_FOLDER_ID = "fA00";

    private readonly ILogger _logger;
    private readonly CachedWorkgroupRepository _repository;

    public WorkgroupService(ILogger logger, CachedWorkgroupRepository repository)
    {
        _logger = logger;
        _repository = repository;
    }

    public async Task<IReadOnlyList<Workgroup>> GetChildren(string parent_id)
    {
        var workgroups = await FindChildrenCore(parent_id)
            .ConfigureAwait(false);

        // The query already asks for "Is Disabled" N, yet IsDisabled is checked again here.
        // CanUserSee is enforced only by this filter, never by the query.
        var active_or_visible_workgroups = workgroups
            .Where(IsWorkgroupActiveAndVisible)
            .ToArray();

        return active_or_visible_workgroups;
    }

    public async Task<Workgroup> FindChildByName(string parent_id, string name)
    {
        var workgroups = await FindChildrenCore(parent_id)
            .ConfigureAwait(false);

        foreach (var workgroup in workgroups)
        {
            // The first case-insensitive match under the current culture wins. A later workgroup
            // with the same name is never considered, so a disabled first match throws even if a
            // later one is enabled.
            if (string.Equals(workgroup.Name, name, StringComparison.CurrentCultureIgnoreCase))
            {
                if (workgroup.IsDisabled)
                {
                    _logger.LogWarning("Workgroup is disabled. Id={Id}", workgroup.Id);

                    throw new ObjectDisabledException(workgroup);
                }

                if (!workgroup.CanUserSee)
                {
                    _logger.LogWarning("User has insuffient privileges to see workgroup. Id={Id}", workgroup.Id);

                    throw new InsufficientSeePermissionsException(workgroup);
                }

                return workgroup;
            }
        }

        // Reached when no child matches, including when the search returned no rows.
        throw new WorkgroupNotFoundException(name);
    }

    private async Task<IReadOnlyList<Workgroup>> FindChildrenCore(string parent_id)
    {
        // Three conditions joined by "and": the ancestor group is parent_id, "Work to be
        // Allocated" is not TOP_LEVEL_FOLDER_ID, and "Is Disabled" is N.
        var query =
            $"\"ancestor group\" is \"{parent_id}\" " +
            $"and \"Work to be Allocated\" \"is not\" \"{TOP_LEVEL_FOLDER_ID}\" " +
            $"and \"Is Disabled\" is N";

        // At most 200 rows come back. A parent with more children therefore gives a partial list,
        // and FindChildByName can miss a name beyond that limit.
        return await _repository.Search(query, maximum_rows: 200);
    }

    private bool IsWorkgroupActiveAndVisible(Workgroup workgroup)
    {
        if (workgroup.IsDisabled)
        {
            _logger.LogWarning("Workgroup is disabled. WorkgroupId={Id}", workgroup.Id);

            return false;
        }

        if (!workgroup.CanUserSee)
        {
            _logger.LogWarning("User has insuffient privileges to see workgroup. WorkgroupId={Id}", workgroup.Id);

            return false;
        }

        return true;
    }

    public void ClearCache()
    {
        _repository.ClearCache();
    }
}
