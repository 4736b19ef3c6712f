/*
 * Connects to Microsoft Graph through the configured OAuth provider to read directory data for
 * signed-in users and for admin screens, and mirrors directory groups and their members into the
 * settings' user group configuration. Every public entry point first asks guardProvider for a
 * Graph client and quietly returns an empty or null result when none can be built. Two static
 * stores are shared by all instances: a memory cache of each user's group names and a full list of
 * directory groups that GetGroups fills and GetUsers reads for role lookups. Group sync runs
 * SyncGroup, MapGroup, MapGroupUsers and MapUser to upsert groups and members. CleanUpGroups then
 * prunes groups that were not seen, saves settings and clears the indexing permission cache.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.Azure;
using PriraTor.WebApps.Feature.OAuth;
using PriraTor.WebApps.IndexingPermissions;
using Serilog;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Authentication.Azure;

public class MicrosoftGraphService : IMicrosoftGraphService
{
    private readonly SettingsManager _settingsManager;
    private readonly IOAuthService _oAuthService;
    private readonly IProfileService _profileService;
    private readonly IProfileManagerService _profileManagerService;
    
    private readonly IIndexingPermissionCache _indexingPermissionCache;

    private readonly ILogger _logger = Log.ForContext<MicrosoftGraphService>();
    
    /// <summary>
    /// Static, so entries are shared by every instance of the service. Keys are directory object
    /// ids and values are string arrays of group display names, each entry expiring three hours
    /// after it is set.
    /// </summary>
    private static MemoryCache Cache = new (new MemoryCacheOptions());
    

    public MicrosoftGraphService(SettingsManager settingsManager, IOAuthService oAuthService, IProfileService profileService, IProfileManagerService profileManagerService, IIndexingPermissionCache indexingPermissionCache)
    {
        _settingsManager = settingsManager;
        _oAuthService = oAuthService;
        _profileService = profileService;
        _profileManagerService = profileManagerService;
        _indexingPermissionCache = indexingPermissionCache;
    }

    /// <summary>
    /// Expands Manager on the user, then fetches the manager as a full user to read its Mail, which
    /// is matched to a local profile. A matched profile's IdentityId is stored; otherwise the
    /// manager's directory object id is stored instead. Any failure is logged and swallowed, so
    /// callers never see an exception from here.
    /// </summary>
    public async Task UpdateUserManager(ClaimsPrincipal principal)
    {
        var client = await guardProvider();
        if(client is null) return;
        
        var objectIdentifier = principal.FindFirst( "http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;
        if(string.IsNullOrEmpty(objectIdentifier)) return;

        try
        {
            var user = await client.Users[objectIdentifier].Request().Expand("Manager").GetAsync();
            if (user.Manager is not null)
            {
                // Manager comes back as a generic directory object, so a second request is needed
                // to get a user record whose Mail can be read.
                var managerUser = await client.Users[user.Manager.Id].Request().GetAsync();
                
                var managerProfile = await _profileService.GetSummaryFromEmail(managerUser.Mail);
                if (managerProfile is not null)
                {
                    await _profileService.SetManager(principal.GetUserId(), managerProfile.IdentityId);
                }
                else await _profileService.SetManager(principal.GetUserId(), user.Manager.Id);
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "An issue occured when updating the user profile manager");
        }
    }

    
    /// <summary>
    /// Works in the other direction and needs no Graph client. It looks up managed summaries by
    /// this user's directory object id, which is the kind of value UpdateUserManager stores when no
    /// local profile matched. Each of them is then re-pointed to this user's local id.
    /// </summary>
    public async Task UpdateManagers(ClaimsPrincipal principal)
    {
        var objectIdentifier = principal.FindFirst( "http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;
        if(string.IsNullOrEmpty(objectIdentifier)) return;
        
        var managedUsers = await _profileManagerService.GetManagedSummaryAsync(objectIdentifier);
        var managerUserId = principal.GetUserId();

        foreach (var user in managedUsers)
        { 
            await _profileService.SetManager(user.IdentityId, managerUserId);
        }
    }
    
    /// <summary>
    /// Requests only four properties. Missing values become empty strings, so a found user always
    /// yields exactly four claims, while a missing client, object id or user yields none.
    /// </summary>
    public async Task<Claim[]> GetAdditionalUserClaims(ClaimsPrincipal principal)
    {
        var client = await guardProvider();
        if(client is null) return Array.Empty<Claim>();
        
        var objectIdentifier = principal.FindFirst( "http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;
        if(string.IsNullOrEmpty(objectIdentifier)) return Array.Empty<Claim>();
        
        // Select limits the response to these fields, so any other property on the returned user
        // object is unset.
        var user = await client.Users[objectIdentifier].Request().Select(e => new
        {
            e.Department,
            e.CompanyName,
            e.JobTitle,
            e.OfficeLocation
        }).GetAsync();
        
        if(user is null) return Array.Empty<Claim>();
        
        return new List<Claim>
        {
            new Claim("http://norvetra.prirator.com.au/account/claims/title", user.JobTitle ?? string.Empty),
            new Claim("http://norvetra.prirator.com.au/account/claims/office", user.OfficeLocation ?? string.Empty),
            new Claim("http://norvetra.prirator.com.au/account/claims/department", user.Department ?? string.Empty),
            new Claim("http://norvetra.prirator.com.au/account/claims/company", user.CompanyName ?? string.Empty),
        }.ToArray();
    }

    /// <summary>
    /// Answers from the static cache when it can. Only on a miss does it call Graph, with MemberOf
    /// expanded, and it caches the result for three hours.
    /// </summary>
    public async Task<IEnumerable<string>> GetUserGroups(ClaimsPrincipal principal)
    {
        var client = await guardProvider();
        if(client is null) return Array.Empty<string>();
        
        var objectIdentifier = principal.FindFirst( "http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;
        if(string.IsNullOrEmpty(objectIdentifier)) return Array.Empty<string>();

        // A cached empty array also counts as a hit, so users with no groups are not re-queried
        // until expiry or until ClearCacheForUser removes the entry.
        if (Cache.TryGetValue(objectIdentifier, out string[]? result))
        {
            return result;
        }

        if(_cachedGroups is null)
        {
            await GetGroups();
        }
        
        var user = await client.Users[objectIdentifier].Request().Expand("MemberOf").GetAsync();
        if (user.MemberOf is not null)
        {
            // MemberOf can also hold non-group directory objects. Only groups are kept, and only
            // their display names are returned.
            var groups =  user.MemberOf.Where(y => y is Microsoft.Graph.Group).Cast<Microsoft.Graph.Group>().Select(y => y.DisplayName).ToArray();
            Cache.Set(objectIdentifier, groups, TimeSpan.FromHours(3));
            return groups;
        }
        
        Cache.Set(objectIdentifier, Array.Empty<string>(), TimeSpan.FromHours(3));
        return Array.Empty<string>();
    }

    /// <summary>
    /// Static and replaced wholesale on each GetGroups call. It has no expiry, so it reflects the
    /// directory as of the last call.
    /// </summary>
    private static List<Group>? _cachedGroups { get; set; }
    
    /// <summary>
    /// Follows NextPageRequest until it is null. For example, pages of 100, 100 and 40 groups
    /// become one list of 240. It returns null rather than an empty sequence when no client is
    /// available.
    /// </summary>
    public async Task<IEnumerable<GroupSummary>?> GetGroups()
    {
        var client = await guardProvider();
        if(client is null) return null;
        
        var groups = await client.Groups.Request().GetAsync();
        var allGroups = groups.ToList();
        while (groups.NextPageRequest is not null)
        {
            groups = await groups.NextPageRequest.GetAsync();
            allGroups.AddRange(groups);
        }
        _cachedGroups = allGroups;

        // The projection is lazy, so summaries are created when the caller enumerates them. The
        // cached list itself is already complete by then.
        return allGroups.Select(y => new GroupSummary
        {
            Id = y.Id,
            Name = y.DisplayName,
            ServiceType = "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory"
        });
    }

    /// <summary>
    /// Builds an OData filter from the search fields, optionally narrows the results to members of
    /// one role group, and maps the users to summaries.
    /// </summary>
    public async Task<IEnumerable<UserSummary>> GetUsers(IUserSearchFilter filter)
    {
        var client = await guardProvider();
        if(client is null) return Array.Empty<UserSummary>();

        if (_cachedGroups is null)
        {
            await GetGroups();
        }

        //always get enabled users
        var query = "";

        // Each supplied field adds an exact-or-prefix pair, and all pairs are joined with "or", so
        // a user matching any field is returned. Name "Ann" plus Email "a@x" gives displayName eq
        // 'Ann' or startswith(displayName, 'Ann') or mail eq 'a@x' or startswith(mail, 'a@x').
        if (!filter.Id.IsNullOrWhitespace())
        {
            // Doubling single quotes escapes them inside an OData string literal, so O'Brien
            // becomes 'O''Brien'.
            var id = filter.Id.Replace("'", "''");
            query = $"userPrincipalName eq '{id}' or startswith(userPrincipalName, '{id}')";
        }

        if (!filter.Name.IsNullOrWhitespace())
        {
            var name = filter.Name.Replace("'", "''");
            if(query != "") query += " or ";
            query  += $"displayName eq '{name}' or startswith(displayName, '{name}')";
            
        }

        if (!filter.Email.IsNullOrWhitespace())
        {
            var email = filter.Email.Replace("'", "''");
            if(query != "") query += " or ";
            query  += $"mail eq '{email}' or startswith(mail, '{email}')";
        }

        if (!filter.Term.IsNullOrWhitespace())
        {
            var term = filter.Term.Replace("'", "''");
            if(query != "") query += " or ";
            query +=
                $"displayName eq '{term}' or startswith(displayName, '{term}') " +
                $" or mail eq '{term}' or startswith(mail, '{term}') ";
        }

        var groupId = "";
        if (!filter.Role.IsNullOrWhitespace())
        {
            // The role is matched as a case-insensitive substring of the cached group names, and
            // the first match wins. When no group matches, an empty list is returned without
            // querying users.
            groupId = _cachedGroups.FirstOrDefault(y => y.DisplayName.Contains(filter.Role, StringComparison.InvariantCultureIgnoreCase))?.Id;
            if (groupId is null) return new List<UserSummary>();
        }
        
        // The parentheses make the enabled check apply to every alternative. Without them, "and"
        // would bind only to the first alternative, because it binds tighter than "or".
        if (!string.IsNullOrEmpty(query)) query = $"AccountEnabled eq true and ({query})"; 
        else query = $"AccountEnabled eq true"; 
        
        _logger.Debug($"Querying azure with query string: '{query}'");
        
        // A limit of zero means "use the default", which here is 250.
        var queryRequest = client.Users.Request().Filter(query).Top(filter.Limit == 0 ? 250 : filter.Limit);
        if (!StringExtensions.IsNullOrWhitespace(groupId))
        {
            _logger.Debug($"Expanding member of for roleId: {groupId}");
            // Expands only the memberOf entry with the role group's id, so matching users carry
            // that group and others carry none.
            queryRequest = queryRequest.Expand($"memberOf($filter= id eq '{groupId}')");
        }
        
        var users = await queryRequest.GetAsync();
        
        _logger.Debug($"Queried {users.Count} results");

        var summaries = new List<UserSummary>();
        foreach (var user in users)
        {
            // This is the step that actually applies the role filter. Users whose expanded
            // memberOf lacks the group id are skipped.
            if (!StringExtensions.IsNullOrWhitespace(groupId) && (user.MemberOf is null || !user.MemberOf.Any(y => y.Id == groupId))) continue;
            // Id prefers Mail and falls back to the user principal name when Mail is empty.
            var summary = new UserSummary() {
                Email = user.Mail,
                DisplayName = user.DisplayName,
                Id = !string.IsNullOrEmpty(user.Mail) ? user.Mail : user.UserPrincipalName,
                ServiceType = "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory"
            };    

            // Each memberOf id is translated to its display name through the cached group list.
            // Ids not present in that list produce null entries.
            if(user.MemberOf is not null) summary.Roles = user.MemberOf.Select(y => _cachedGroups.Where(group => group.Id == y.Id).FirstOrDefault()?.DisplayName).ToArray();
            
            summaries.Add(summary);
        }

        return summaries;
    }

    public async Task<bool> CanQuery()
    {
        var provider = await guardProvider();
        return provider is not null;
    }

    /// <summary>
    /// Returns null when no OAuth provider id is configured or when the OAuth service finds no such
    /// provider. Otherwise it builds a new client on every call, which gets its token through
    /// MicrosoftAuthProvider.
    /// </summary>
    private async Task<GraphServiceClient?> guardProvider()
    {
        var provider = _settingsManager.Cached.AuthenticationSettings.OAuthProviderId;
        if (provider is null) return null;

        var oauthProvider = await _oAuthService.QueryProvider(provider.Value);
        if(oauthProvider is null) return null;

        var graphClient = new GraphServiceClient(new MicrosoftAuthProvider(_oAuthService, provider.Value));
        return graphClient;
    }
    public void ClearCacheForUser(ClaimsPrincipal principal)
    {
        var objectIdentifier = principal.FindFirst( "http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;
        if (!string.IsNullOrEmpty(objectIdentifier)) Cache.Remove(objectIdentifier);
    }


    /// <summary>
    /// Takes one of four paths. With no sync config it syncs all groups. A config for another
    /// provider type logs a warning and stops, and a disabled config stops as well. When sync-all
    /// is off, only the configured rules run; otherwise every group is synced.
    /// </summary>
    public async Task SyncGroups()
    {
        var client = await guardProvider();
        if(client is null) return;        
        
        if (_settingsManager.Cached.UserGroupConfiguration.SyncConfig != null)
        {
            var syncBase = (GroupSyncConfiguration) _settingsManager.Cached.UserGroupConfiguration.SyncConfig;
            // The "as" cast yields null when the stored config belongs to a different
            // authentication provider, and that null drives the warning below.
            var syncConfig = syncBase as AzureSyncConfiguration;
            if (syncConfig is null)
            {
                _logger.Warning("Invalid Config. Sync Config is configured for a different authentication provider");
                return;
            }
            
            if (!syncConfig.SyncEnabled)
            {
                _logger.Information("Provider group sync has been disabled as per config");
                return;
            }
            
            //rule engine
            if (!syncConfig.SyncAllEnabled)
            {
                _logger.Information("Sync all disabled, running configured rules.");
                await SyncGroupsFromRules(syncConfig);
                return;
            }
        }
        
        
        // An empty filter fetches every group. The returned ids tell CleanUpGroups which groups to
        // keep.
        var results = await SyncGroup();
        await CleanUpGroups(results);
    }

    /// <summary>
    /// Removes every keyed group whose Key is not among the synced ids, compared
    /// case-insensitively. Groups with an empty Key are never removed. Before a group is dropped,
    /// its local Id is stripped from page permissions, RIA action and bulk action permissions, and
    /// queue agents.
    /// </summary>
    private async Task CleanUpGroups(List<string> syncedGroups)
    {        
        var existingGroups = _settingsManager.Cached.UserGroupConfiguration.Groups
            .Where(y => !string.IsNullOrEmpty(y.Key))
            .ToList();
        
        var groupsToRemove = existingGroups.Where(y =>
            !syncedGroups.Any(x =>
                string.Equals(x, y.Key, StringComparison.InvariantCultureIgnoreCase))).ToList();

        if (groupsToRemove.Any())
        {
            // groupsToRemove is a separate list, so removing from Groups inside this loop does not
            // disturb the enumeration.
            foreach (var groupToRemove in groupsToRemove)
            {
                //remove all permissions matching
                foreach (var page in _settingsManager.Cached.AppPages)
                {
                    page.Permissions.AllowedNorvetraGroups
                        .RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());

                    if (page is RIAPage riaPage)
                    {
                        foreach (var action in riaPage.Actions)
                        {
                            action.Permissions.ActionPermissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());
                            action.Permissions.BulkActionPermissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());
                        }

                        foreach (var queue in riaPage.Queues)
                        {
                            queue.Permissions.RemoveAll(y => y.Agent == groupToRemove.Id.ToString());
                        }
                    }
                }
                
                _settingsManager.Cached.UserGroupConfiguration.Groups.Remove(groupToRemove);
            }
        }
        
        // Runs even when nothing was removed. It persists the group and user changes made during
        // mapping, and the permission cache is cleared only after the save.
        await _settingsManager.Save(true);
        await _indexingPermissionCache.ClearPermissions();
    }

    /// <summary>
    /// Builds one filter per rule and syncs each filter separately. Cleanup then runs once against
    /// the combined list, so a group survives if any rule matched it.
    /// </summary>
    private async Task SyncGroupsFromRules(AzureSyncConfiguration config)
    {
        var syncedGroupList = new List<string>();
        foreach (var rule in config.SyncRules)
        {
            var sb = new System.Text.StringBuilder();
            switch (rule.ComparisonOperator)
            {
                case AzureSyncComparisonOperator.Equals:
                    // The rule type's enum name is lowercased to form the property name. A
                    // Department rule with value Sales gives department eq 'Sales'.
                    sb.Append($"{rule.Type.ToString().ToLower()}");
                    sb.Append(" eq ");
                    sb.Append($"'{rule.Value?.Replace("'", "''")}'");
                    break;
                case AzureSyncComparisonOperator.Contains:
                    // Contains is sent as a prefix match. A DisplayName rule with value Sal gives
                    // startsWith( displayname, 'Sal' ).
                    sb.Append(" startsWith( ");
                    sb.Append($"{rule.Type.ToString().ToLower()}");
                    sb.Append(", '");
                    sb.Append($"{rule.Value?.Replace("'", "''")}");
                    sb.Append("' ) ");
                    break;
                default:
                    // An unsupported operator leaves the builder empty, and an empty filter makes
                    // SyncGroup fetch every group.
                    _logger.Warning("Unsupported comparison operator " + rule.ComparisonOperator);
                    break;
            }

            var results = await SyncGroup(sb.ToString());
            syncedGroupList.AddRange(results);
        }
        await CleanUpGroups(syncedGroupList);
    }

    /// <summary>
    /// Pages through the filtered groups and maps each page. It returns the ids of every group
    /// seen. An empty result makes CleanUpGroups remove all keyed groups.
    /// </summary>
    private async Task<List<string>> SyncGroup(string requestFilter = "")
    {
        _logger.Information("Syncing azure groups with filter '" + requestFilter + "'");
        var client = await guardProvider();
        var groups = await client.Groups
            .Request()
            .Filter(requestFilter)
            .GetAsync();

        List<string> groupList = new();
        if (groups.Any())
        {
            //there's more so loop until
            while (groups.Any())
            {
                var results = await MapGroup(client, groups);
                groupList.AddRange(results);
                // The loop ends when Graph reports no next page.
                if (groups.NextPageRequest is null) break;
                groups = await groups.NextPageRequest.GetAsync();
            }
        }

        return groupList;
    }

    /// <summary>
    /// Upserts each group by exact Key match against the directory group id. New groups are added
    /// enabled, and existing ones are re-enabled with a refreshed name and description. Membership
    /// is then rebuilt from the directory.
    /// </summary>
    private async Task<List<string>> MapGroup(GraphServiceClient client, IGraphServiceGroupsCollectionPage groups)
    {
        List<string> groupsList = new ();
        foreach (var group in groups)
        {
            List<string>? userIds = new List<string>();
            var groupId = group.Id;
            groupsList.Add(groupId);

            var norvetraGroup = _settingsManager.Cached.UserGroupConfiguration.Groups.FirstOrDefault(y => y.Key == groupId);
            if (norvetraGroup is null)
            {
                _logger.Information($"Adding new group {group.DisplayName} with key {groupId}");
                norvetraGroup = new UserGroup
                {
                    Enabled = true,
                    Name = group.DisplayName,
                    Description = group.Description,
                    Key = groupId
                };
                _settingsManager.Cached.UserGroupConfiguration.Groups.Add(norvetraGroup);
            }
            else
            {
                _logger.Information($"Updating group {group.DisplayName} with key {groupId}");
                norvetraGroup.Name = group.DisplayName;
                norvetraGroup.Description = group.Description;
                norvetraGroup.Enabled = true;
            }

            userIds = await MapGroupUsers(group, norvetraGroup, client);

            // Only members with Source "AzureAD" are pruned, so members added from other sources
            // stay in the group even when the directory no longer lists them.
            var usersToRemove = norvetraGroup.Users.Where(y =>
                !string.IsNullOrEmpty(y.Key) && 
                y.Source == "AzureAD" && // only applies to claims from azure
                // y does not exist in userIds
                !userIds.Contains(y.Key)
                // y exists in users
            ).ToList();

            if (usersToRemove.Any())
            {
                foreach (var user in usersToRemove)
                {
                    _logger.Information($"Removing user {user.Id} with email {user.Email} from" +
                                       $" group {norvetraGroup.Name} due to it no longer existing in AzureAD");
                    norvetraGroup.Users.Remove(user);
                }
            }
        }
        return groupsList;
    }

    /// <summary>
    /// TransitiveMembers already flattens nested groups, so group entries are skipped and only
    /// users are mapped. Their ids are returned so MapGroup can tell which members remain.
    /// </summary>
    private async Task<List<string>> MapGroupUsers(Microsoft.Graph.Group group, UserGroup norvetraGroup, GraphServiceClient client, int depth = 0)
    {
        var userIds = new List<string>();
        var groupId = group.Id;

        var transitiveMembers = await client.Groups[groupId].TransitiveMembers.Request().GetAsync();
        while (transitiveMembers.Any())
        {
            foreach (var transientMember in transitiveMembers)
            {
                if (transientMember is Microsoft.Graph.Group transientGroup)
                {
                    // no longer traversing down the graph
                    continue;
                }
                
                if (transientMember is User transientUser)
                {
                    var userId = await MapUser(transientUser, norvetraGroup, group);
                    if (userId != null)
                        userIds.Add(userId);
                }
            }

            if (transitiveMembers.NextPageRequest is null) break;
            transitiveMembers = await transitiveMembers.NextPageRequest.GetAsync();
        }

        return userIds;
    }

    /// <summary>
    /// Upserts the member into the local group by Key equal to the directory user id. It refreshes
    /// email and name on existing members and returns the id, or null for non-user objects.
    /// </summary>
    private async Task<string?> MapUser(DirectoryObject member, UserGroup norvetraGroup, Microsoft.Graph.Group group)
    {
        var groupId = group.Id;
        var user = member as User;
        if (user is null)
        {
            _logger.Information("Skipped non user member " + member.Id);
            return null;
        }
        
        var userId = user.Id;
        var norvetraUser = norvetraGroup.Users.FirstOrDefault(y => y.Key == userId);
        if (norvetraUser is null)
        {
            _logger.Information($"Adding new user to group {group.DisplayName} with key {groupId} " +
                               $"with email {user.Mail} and id {userId}");
            norvetraUser = new UserGroupUser
            {
                Source = "AzureAD",
                Key = userId,
                Email = user.Mail,
                Name = user.DisplayName
            };

            // New members are tagged "AzureAD", which is the marker MapGroup uses when deciding
            // which members it may prune.
            norvetraGroup.Users.Add(norvetraUser);
        }
        else
        {
            _logger.Information($"updating user in group {group.DisplayName} with key {groupId} " +
                               $"with email {user.Mail} and id {userId}");
            norvetraUser.Email = user.Mail;
            norvetraUser.Name = user.DisplayName;
        }

        return userId;
    }

    /// <summary>
    /// Graph authentication hook that queries the OAuth provider again on every request and sends
    /// its AccessToken as a bearer header.
    /// </summary>
    public class MicrosoftAuthProvider : IAuthenticationProvider
    {
        private readonly IOAuthService _oAuthService;
        private readonly Guid providerId;

        public MicrosoftAuthProvider(IOAuthService oAuthService, Guid ProviderId)
        {
            _oAuthService = oAuthService;
            providerId = ProviderId;
        }

        public async Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            var oauthProvider = await _oAuthService.QueryProvider(providerId);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", oauthProvider.AccessToken);
        }
    }
}
