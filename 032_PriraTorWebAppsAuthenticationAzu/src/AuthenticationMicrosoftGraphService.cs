/*
 * Connects signed-in users and a configured OAuth provider to Microsoft Graph: it reads profile
 * details, managers and group memberships for a principal, searches directory users, and mirrors
 * directory groups and their members into the group configuration held in settings. Each
 * Graph-facing method first calls guardProvider, which builds a new GraphServiceClient only when
 * settings name an OAuth provider that the OAuth service can find; otherwise the method returns
 * early with an empty or null result. All instances share two static stores: the full group list
 * filled by GetGroups and used by GetUsers, and a memory cache of group names per user. Group sync
 * runs SyncGroup, MapGroup, MapGroupUsers and MapUser, which edit the cached settings in place,
 * and then CleanUpGroups removes groups that have left the directory, saves settings and clears
 * the indexing permission cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.Azure;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Feature.OAuth;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using Serilog;

namespace PriraTor.WebApps.Authentication.Azure
{
    public class AuthenticationMicrosoftGraphService : IAuthenticationMicrosoftGraphService
    {
        private readonly ILogger _logger = Log.ForContext<AuthenticationMicrosoftGraphService>();
        private readonly SettingsManager _settingsManager;
        private readonly IOAuthService _oAuthService;
        private readonly IProfileService _profileService;
        private readonly IProfileManagerService _profileManagerService;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        /// <summary>
        /// Shared by every instance and filled only by GetGroups with every page of directory
        /// groups. GetUserGroups and GetUsers load it only while it is null, so it keeps its
        /// contents until GetGroups runs again. GetUsers reads it to turn a role name into a group
        /// id and membership ids into display names.
        /// </summary>
        private static List<Microsoft.Graph.Models.Group> _cachedGroups { get; set; }
        /// <summary>
        /// Process-wide cache keyed by directory object id. Each value is a string array of group
        /// display names and expires three hours after it is set.
        /// </summary>
        private static MemoryCache Cache = new MemoryCache(new MemoryCacheOptions());

        public AuthenticationMicrosoftGraphService(
            SettingsManager settingsManager,
            IOAuthService oAuthService,
            IProfileService profileService,
            IProfileManagerService profileManagerService,
            IIndexingPermissionCache indexingPermissionCache)
        {
            _settingsManager = settingsManager;
            _oAuthService = oAuthService;
            _profileService = profileService;
            _profileManagerService = profileManagerService;
            _indexingPermissionCache = indexingPermissionCache;
        }


        /// <summary>
        /// Reads the principal's directory user with Manager expanded, then loads the manager as a
        /// full user so its mail can be read. When a local profile has that mail, the profile's
        /// identity id becomes the manager; otherwise the manager's directory id is stored. Graph
        /// or profile failures are logged and not rethrown. Nothing changes when there is no
        /// client, no object id claim or no manager.
        /// </summary>
        public async Task UpdateUserManager(ClaimsPrincipal principal)
        {
            var client = await guardProvider();

            if (client == null)
            {
                return;
            }

            // Standard object identifier claim that carries the user's directory id, which Graph's
            // Users indexer needs.
            var objectId = principal.FindFirst("http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;

            if (string.IsNullOrEmpty(objectId))
            {
                return;
            }

            try
            {
                var user = await client.Users[objectId]
                    .GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Expand = new[] { "Manager" }; });

                if (user!.Manager != null)
                {
                    // The expanded manager supplies only its id, so a second request loads it as a
                    // user to get its Mail.
                    var managerUser = await client.Users[user.Manager.Id].GetAsync();

                    // try and get the manager as a user
                    // if we can get it ok, else store the id
                    var profileResult = await _profileService.GetSummaryFromEmail(managerUser!.Mail);

                    // Example: if the manager's mail matches a profile, SetManager gets that
                    // profile's IdentityId; if nothing matches, it gets the raw directory id such
                    // as the GUID from user.Manager.Id.
                    if (profileResult != null)
                    {
                        await _profileService.SetManager(IdentityHelper.GetUserId(principal), profileResult.IdentityId);
                    }
                    else
                    {
                        await _profileService.SetManager(IdentityHelper.GetUserId(principal), user.Manager.Id);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "An issue occured when updating the user profile manager");
            }
        }

        /// <summary>
        /// Needs no Graph client, so it runs even when no provider is configured. It looks up
        /// managed summaries by the principal's directory object id, which is the same kind of
        /// value UpdateUserManager stores as a fallback manager, and sets the principal's local
        /// user id as the manager of each one. An empty result changes nothing.
        /// </summary>
        public async Task UpdateManagers(ClaimsPrincipal principal)
        {
            var objectId = principal.FindFirst("http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;

            if (string.IsNullOrEmpty(objectId))
            {
                return;
            }

            var profileManagers = await _profileManagerService.GetManagedSummaryAsync(objectId);

            var managerUserId = IdentityHelper.GetUserId(principal);

            foreach (var managed in profileManagers)
            {
                await _profileService.SetManager(managed.IdentityId, managerUserId);
            }
        }

        /// <summary>
        /// Selects only four properties and turns them into four claims. When the user is found,
        /// all four claim types are always present.
        /// </summary>
        public async Task<Claim[]> GetAdditionalUserClaims(ClaimsPrincipal principal)
        {
            var client = await guardProvider();

            if (client == null)
            {
                return Array.Empty<Claim>();
            }

            var objectId = principal.FindFirst("http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;

            if (string.IsNullOrEmpty(objectId))
            {
                return Array.Empty<Claim>();
            }

            var user = await client.Users[objectId]
                .GetAsync(requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Select = new[]
                    {
                        "Department",
                        "CompanyName",
                        "JobTitle",
                        "OfficeLocation",
                    };
                });

            if (user == null)
            {
                return Array.Empty<Claim>();
            }

            // Claim rejects a null value, so a missing property becomes an empty string instead of
            // an exception.
            return new List<Claim>
            {
                new Claim("http://norvetra.prirator.com.au/account/claims/title", user.JobTitle ?? string.Empty),
                new Claim("http://norvetra.prirator.com.au/account/claims/office", user.OfficeLocation ?? string.Empty),
                new Claim("http://norvetra.prirator.com.au/account/claims/department", user.Department ?? string.Empty),
                new Claim("http://norvetra.prirator.com.au/account/claims/company", user.CompanyName ?? string.Empty)
            }.ToArray();
        }

        /// <summary>
        /// Returns display names of the groups the user belongs to directly, because memberOf lists
        /// direct memberships only. Cache hits skip Graph entirely. Results with no groups are
        /// cached as well, so a user without memberships is not queried again for three hours.
        /// </summary>
        public async Task<IEnumerable<string>> GetUserGroups(ClaimsPrincipal principal)
        {
            var client = await guardProvider();

            if (client == null)
            {
                return Array.Empty<string>();
            }

            var objectIdentifier = principal.FindFirst("http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;

            if (string.IsNullOrEmpty(objectIdentifier))
            {
                return Array.Empty<string>();
            }

            // Results are cached per object id for three hours. ClearCacheForUser removes the
            // entry under the same object id.
            if (Cache.TryGetValue(objectIdentifier, out string[] cachedValue))
            {
                return cachedValue;
            }

            if (_cachedGroups == null)
            {
                await GetGroups();
            }

            var user = await client.Users[objectIdentifier]
                .GetAsync(requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Expand = new[] { "MemberOf" };
                });
            if (user.MemberOf != null)
            {
                // MemberOf can also hold directory roles and other object types; only Group
                // entries are kept. Example: two groups and one role give a two-name array.
                var groups = user.MemberOf.Where(y => y is Microsoft.Graph.Models.Group).Cast<Microsoft.Graph.Models.Group>()
                    .Select(y => y.DisplayName).ToArray();
                Cache.Set(objectIdentifier, groups, TimeSpan.FromHours(3));
                return groups;
            }


            Cache.Set(objectIdentifier, Array.Empty<string>(), TimeSpan.FromHours(3));
            return Array.Empty<string>();
        }

        /// <summary>
        /// Returns null rather than an empty sequence when no client can be built. Otherwise it
        /// reads every page of groups, replaces the shared list, and returns a deferred projection
        /// with id, display name and a fixed service type.
        /// </summary>
        public async Task<IEnumerable<GroupSummary>> GetGroups()
        {
            var client = await guardProvider();

            if (client == null)
            {
                return null;
            }

            // Unfiltered first page; the iterator below fetches the remaining pages.
            var groups = await client.Groups.GetAsync();
            var allGroups = new List<Microsoft.Graph.Models.Group>();
            // The page iterator follows the next-page links, so groups beyond the first page are
            // stored too. The static list is shared by every instance and is only rebuilt when
            // GetGroups is called again.
            var pageIterator = PageIterator<Microsoft.Graph.Models.Group, GroupCollectionResponse>
                .CreatePageIterator(client, groups, (group) =>
                {
                    allGroups.Add(group);
                    return true;
                });

            await pageIterator.IterateAsync();

            _cachedGroups = allGroups;

            return allGroups.Select(y => new GroupSummary()
            {
                Id = y.Id,
                Name = y.DisplayName,
                ServiceType = "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory"
            });
        }

        /// <summary>
        /// Builds an OData filter that ORs an exact or prefix match for each non-blank Id, Name,
        /// Email and Term, so adding criteria widens the search. Example: Name "O'Neil" alone gives
        /// "AccountEnabled eq true and (displayName eq 'O''Neil' or startswith(displayName,
        /// 'O''Neil'))".
        /// </summary>
        public async Task<IEnumerable<UserSummary>> GetUsers(IUserSearchFilter filter)
        {
            var client = await guardProvider();

            if (client == null)
            {
                return Array.Empty<UserSummary>();
            }

            // The shared group list is needed for the role lookup and for mapping memberships to
            // role names further down.
            if (_cachedGroups == null)
            {
                await GetGroups();
            }

            string filterString = "";

            if (!filter.Id.IsNullOrWhitespace())
            {
                // Doubling single quotes is OData string-literal escaping, so a quote in the input
                // cannot end the literal early.
                var formattedId = filter.Id.Replace("'", "''");
                filterString += $"userPrincipalName eq '{formattedId}' or startswith(userPrincipalName, '{formattedId}')";
            }

            if (!filter.Name.IsNullOrWhitespace())
            {
                var formattedName = filter.Name.Replace("'", "''");
                if (filterString != "")
                {
                    filterString += " or ";
                }

                filterString += $"displayName eq '{formattedName}' or startswith(displayName, '{formattedName}')";
            }
            if (!filter.Email.IsNullOrWhitespace())
            {
                var formattedEmail = filter.Email.Replace("'", "''");
                if (filterString != "")
                {
                    filterString += " or ";
                }

                filterString += $"mail eq '{formattedEmail}' or startswith(mail, '{formattedEmail}')";
            }
            if (!filter.Term.IsNullOrWhitespace())
            {
                var formattedTerm = filter.Term.Replace("'", "''");

                if (filterString != "")
                {
                    filterString += " or ";
                }

                // Term alone checks both displayName and mail, with exact and prefix matches for
                // each.
                filterString += $"displayName eq '{formattedTerm}' or startswith(displayName, '{formattedTerm}') " +
                                $" or mail eq '{formattedTerm}' or startswith(mail, '{formattedTerm}') ";
            }

            var roleId = "";
            if (!filter.Role.IsNullOrWhitespace())
            {
                // Takes the first cached group whose display name contains Role, ignoring case;
                // for example "admin" matches "Site Admins". When no group matches, an empty list
                // returns and Graph is never queried.
                roleId = _cachedGroups.FirstOrDefault(y => y.DisplayName.Contains(filter.Role, StringComparison.InvariantCultureIgnoreCase))?.Id;
                if (roleId == null)
                {
                    return new List<UserSummary>();
                }
            }

            if (!string.IsNullOrEmpty(filterString))
            {
                // The parentheses make the AccountEnabled condition apply to every OR branch, not
                // only the first.
                filterString = "AccountEnabled eq true and (" + filterString + ")";
            }
            else
            {
                filterString = "AccountEnabled eq true";
            }

            _logger.Debug("Querying azure with query string: '" + filterString + "'");

            var userExpand = "";
            if (!roleId.IsNullOrWhitespace())
            {
                _logger.Debug("Expanding member of for roleId: " + roleId);
                // Expanding memberOf with a filter on the role id leaves each user's MemberOf
                // holding at most that one group, which the membership check in the loop relies
                // on.
                userExpand = "memberOf($filter= id eq '" + roleId + "')";
            }

            // Only the first response page is read. At most Top users come back: Limit, or 250
            // when Limit is 0.
            var userPagination = (await client.Users
                .GetAsync(requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Filter = filterString;
                    requestConfiguration.QueryParameters.Top =
                        filter.Limit == 0 ? 250 : filter.Limit;
                    requestConfiguration.QueryParameters.Expand = string.IsNullOrEmpty(userExpand) ? new string[0] : new[] { userExpand };
                }))!.Value;

            _logger.Debug($"Queried {userPagination.Count} results");

            var users = new List<UserSummary>();

            foreach (var user in userPagination)
            {
                // With a role, only users whose memberships hold the role group are listed.
                if (!roleId.IsNullOrWhitespace() && (user.MemberOf == null || !user.MemberOf.Any(y => y.Id == roleId)))
                {
                    continue;
                }

                // Id is the mail when present and the user principal name otherwise.
                var userSummary = new UserSummary()
                {
                    Email = user.Mail,
                    DisplayName = user.DisplayName,
                    Id = !string.IsNullOrEmpty(user.Mail) ? user.Mail : user.UserPrincipalName,
                    ServiceType = "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory"
                };
                // Graph fills MemberOf only when expanded, which happens only with a role filter,
                // so Roles is set only then. A membership id that is missing from the cached list
                // maps to a null entry.
                if (user.MemberOf != null)
                {
                    userSummary.Roles = user.MemberOf.Select(y => _cachedGroups.FirstOrDefault(group => group.Id == y.Id)?.DisplayName).ToArray();
                }

                users.Add(userSummary);
            }

            return users;
        }

        /// <summary>
        /// Builds a client and drops it; true only when the provider id is set and the OAuth
        /// service finds that provider.
        /// </summary>
        public async Task<bool> CanQuery()
        {
            return await guardProvider() != null;
        }

        /// <summary>
        /// Reads the provider id from cached settings and returns null when it is unset or the
        /// provider lookup fails. Each call creates a new client whose requests get a bearer token
        /// from MicrosoftTokenprovider.
        /// </summary>
        private async Task<GraphServiceClient> guardProvider()
        {
            var providerIdNullable = _settingsManager.Cached.AuthenticationSettings.OAuthProviderId;
            if (providerIdNullable == null)
            {
                return null;
            }

            var provider = await _oAuthService.QueryProvider(providerIdNullable.Value);
            if (provider == null)
            {
                return null;
            }

            return new GraphServiceClient(new BaseBearerTokenAuthenticationProvider(new MicrosoftTokenprovider(_oAuthService, provider.Id)));
        }

        /// <summary>
        /// After removal, the next GetUserGroups call for this principal asks Graph again. Without
        /// the object id claim nothing is removed.
        /// </summary>
        public void ClearCacheForUser(ClaimsPrincipal principal)
        {
            // GetUserGroups caches under the directory object id, not the local user id.
            var objectIdentifier = principal.FindFirst("http://schemas.microsoft.com/identity/claims/objectidentifier")?.Value;

            if (!string.IsNullOrEmpty(objectIdentifier))
            {
                Cache.Remove(objectIdentifier);
            }
        }

        /// <summary>
        /// With no SyncConfig, every group is synced. A SyncConfig of a different type, or with
        /// sync disabled, stops the run with a log entry. When SyncAllEnabled is false, only the
        /// configured rules run. Otherwise every group is synced and then cleaned up.
        /// </summary>
        public async Task SyncGroups(CancellationToken cancellationToken)
        {
            var client = await guardProvider();

            if (client == null)
            {
                return;
            }


            if (_settingsManager.Cached.UserGroupConfiguration.SyncConfig != null)
            {
                var config = _settingsManager.Cached.UserGroupConfiguration.SyncConfig as AzureSyncConfiguration;

                if (config == null)
                {
                    _logger.Warning("Invalid Config. Sync Config is configured for a different authentication provider");
                    return;
                }

                if (!config.SyncEnabled)
                {
                    _logger.Information("Provider group sync has been disabled as per config");
                    return;
                }

                if (!config.SyncAllEnabled)
                {
                    _logger.Information("Sync all disabled, running configured rules.");
                    await SyncGroupsFromRules(config, cancellationToken);
                    return;
                }
            }

            var syncedGroups = await SyncGroup(cancellationToken);

            // A cancelled run has an incomplete id list, so cleanup is skipped; otherwise groups
            // not yet visited would be deleted as missing.
            if (cancellationToken.IsCancellationRequested)
            {
                _logger.Warning("Cancellation requested for group sync. Aborting sync");
                return;
            }

            await CleanUpGroups(syncedGroups);

        }

        /// <summary>
        /// Removes each settings group with a non-empty Key whose Key is not among the synced
        /// directory ids, compared case-insensitively. Groups with an empty Key are never removed.
        /// Example: keys {"A","B",""} with synced {"a"} removes only B. Permissions refer to the
        /// local group Id, not its Key, so references are matched on Id.ToString().
        /// </summary>
        private async Task CleanUpGroups(List<string> syncedGroups)
        {
            var deletedGroupsList = _settingsManager.Cached.UserGroupConfiguration.Groups
                .Where(y => !string.IsNullOrEmpty(y.Key))
                .Where(y => !syncedGroups.Any(x => string.Equals(x, y.Key, StringComparison.InvariantCultureIgnoreCase)))
                .ToList();

            if (deletedGroupsList.Any())
            {
                foreach (var groupToRemove in deletedGroupsList)
                {
                    // iterate through groups and remove if exists
                    foreach (var page in _settingsManager.Cached.AppPages)
                    {
                        page.Permissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());

                        if (page is RIAPage norvetraPage)
                        {
                            foreach (var pageAction in norvetraPage.Actions)
                            {
                                pageAction.Permissions.ActionPermissions.AllowedNorvetraGroups.RemoveAll(
                                    y => y.GroupId == groupToRemove.Id.ToString());
                                pageAction.Permissions.BulkActionPermissions.AllowedNorvetraGroups.RemoveAll(
                                    y => y.GroupId == groupToRemove.Id.ToString());
                            }

                            foreach (var norvetraPageQueue in norvetraPage.Queues)
                            {
                                norvetraPageQueue.Permissions.RemoveAll(y => y.Agent == groupToRemove.Id.ToString());
                            }
                        }
                    }

                    // Removal happens only after every page reference is stripped, so no
                    // permission points at a group that no longer exists.
                    _settingsManager.Cached.UserGroupConfiguration.Groups.Remove(groupToRemove);
                }
            }

            // Saves even when nothing was removed, which also persists the names, descriptions and
            // memberships that MapGroup updated in place.
            await _settingsManager.Save(true);
            // Group membership may have changed, so cached indexing permissions are cleared.
            await _indexingPermissionCache.ClearPermissions();
        }

        /// <summary>
        /// Each rule becomes its own Graph filter, and ids from all rules are merged before
        /// cleanup, so a group matched by any rule survives. The rule Type's enum name in lower
        /// case becomes the property name; a value such as O'Brien becomes 'O''Brien'.
        /// </summary>
        private async Task SyncGroupsFromRules(AzureSyncConfiguration config, CancellationToken cancellationToken)
        {
            var syncedGroupList = new List<string>();

            foreach (var configRule in config.SyncRules)
            {
                var stringBuilder = new StringBuilder();

                switch (configRule.ComparisonOperator)
                {
                    case AzureSyncComparisonOperator.Equals:
                        stringBuilder.Append(configRule.Type.ToString().ToLower());
                        stringBuilder.Append(" eq ");
                        stringBuilder.Append($"'{configRule.Value?.Replace("'", "''")}'");
                        break;
                    case AzureSyncComparisonOperator.StartsWith:
                        stringBuilder.Append(" startsWith( ");
                        stringBuilder.Append(configRule.Type.ToString().ToLower());
                        stringBuilder.Append(", '");
                        stringBuilder.Append(configRule.Value?.Replace("'", "''"));
                        stringBuilder.Append("' ) ");
                        break;
                    default:
                        _logger.Warning("Unsupported comparison operator " + configRule.ComparisonOperator.ToString());
                        break;
                }

                // Each rule syncs and maps its groups straight away, before the next rule runs.
                var norvetraGroups = await SyncGroup(cancellationToken, stringBuilder.ToString());
                syncedGroupList.AddRange(norvetraGroups);
            }

            if (cancellationToken.IsCancellationRequested)
            {
                _logger.Warning("Cancellation requested for group sync. Aborting sync");
                return;
            }

            await CleanUpGroups(syncedGroupList);
        }

        /// <summary>
        /// Requests groups with the given filter (empty for all), follows every page, maps them
        /// into settings, and returns the directory ids visited. Returns null when cancelled before
        /// it starts.
        /// </summary>
        private async Task<List<string>> SyncGroup(CancellationToken cancellationToken, string requestFilter = "")
        {
            if (cancellationToken.IsCancellationRequested)
            {
                _logger.Warning("Cancellation requested for group sync. Aborting sync");
                return null;
            }


            _logger.Debug("Syncing azure groups with filter '" + requestFilter + "'");

            var client = await guardProvider();
            var response = await client!.Groups.GetAsync(requestConfiguration =>
            {
                requestConfiguration.QueryParameters.Filter = requestFilter;
            });
            var graphGroupList = new List<Microsoft.Graph.Models.Group>();
            var groupList = new List<string>();
            var pageIterator = PageIterator<Microsoft.Graph.Models.Group, GroupCollectionResponse>
                .CreatePageIterator(client, response, (group) =>
                {
                    graphGroupList.Add(group);
                    return true;
                });

            await pageIterator.IterateAsync();

            var mappedGroups = await MapGroup(client, graphGroupList, cancellationToken);
            groupList.AddRange(mappedGroups);
            return groupList;
        }

        /// <summary>
        /// For each group, finds the settings group whose Key equals the directory id, or adds one,
        /// then refreshes its name and description and enables it. It then reconciles members and
        /// returns every group id visited, or null on cancellation.
        /// </summary>
        private async Task<List<string>> MapGroup(GraphServiceClient client, List<Microsoft.Graph.Models.Group> groups, CancellationToken cancellationToken)
        {
            var groupsList = new List<string>();
            foreach (var group in groups)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    _logger.Warning("Cancellation requested for group sync. Aborting sync");
                    return null;
                }

                var userIds = new List<string>();
                var groupId = group.Id;
                // The id is recorded before members are mapped, so a group counts as synced for
                // cleanup once it is reached.
                groupsList.Add(groupId);

                var userGroup = _settingsManager.Cached.UserGroupConfiguration.Groups
                    .FirstOrDefault(y =>
                        y.Key == groupId);

                if (userGroup == null)
                {
                    _logger.Debug("Adding new group " + group.DisplayName + " with key " + groupId);
                    userGroup = new UserGroup
                    {
                        Enabled = true,
                        Name = group.DisplayName,
                        Description = group.Description,
                        Key = groupId
                    };
                    _settingsManager.Cached.UserGroupConfiguration.Groups.Add(userGroup);
                }
                else
                {
                    _logger.Debug("Updating group " + group.DisplayName + " with key " + groupId);
                    userGroup.Name = group.DisplayName;
                    userGroup.Description = group.Description;
                    // Enabled is forced on, so a group disabled locally is re-enabled while it
                    // still exists in the directory.
                    userGroup.Enabled = true;
                }

                userIds = await MapGroupUsers(group, userGroup, client);

                // Only entries with Source "AzureAD" and a non-empty Key can be removed; entries
                // from other sources are left alone. Example: AzureAD users k1 and k2 plus a
                // manual user, with k1 still in the directory, removes only k2.
                var usersToRemove = userGroup.Users.Where(y => !string.IsNullOrEmpty(y.Key) &&
                                                               y.Source == "AzureAD" &&
                                                               !userIds.Contains(y.Key)).ToList();

                if (usersToRemove.Any())
                {
                    // remove users which no longer exist
                    foreach (var userToRemove in usersToRemove)
                    {
                        _logger.Debug(
                            $"Removing user {userToRemove.Id} with email {userToRemove.Email} from" +
                            $" group {userGroup.Name} due to it no longer existing in AzureAD");
                        userGroup.Users.Remove(userToRemove);
                    }
                }
            }

            return groupsList;
        }

        /// <summary>
        /// Reads the group's transitive members across all pages, so users of nested groups also
        /// join the parent group. Nested group objects are skipped, and non-user objects are
        /// ignored. Returns the directory ids of the users mapped.
        /// </summary>
        private async Task<List<string>> MapGroupUsers(Microsoft.Graph.Models.Group group, UserGroup norvetraGroup,
            GraphServiceClient client, int depth = 0)
        {
            var userIds = new List<string>();

            var groupId = group.Id;
            var transitiveMembers = await client.Groups[groupId].TransitiveMembers.GetAsync();

            var transitiveMemberList = new List<DirectoryObject>();

            var pageIterator = PageIterator<DirectoryObject, DirectoryObjectCollectionResponse>
                .CreatePageIterator(client, transitiveMembers, (transitiveMember) =>
                {
                    transitiveMemberList.Add(transitiveMember);
                    return true;
                });

            await pageIterator.IterateAsync();

            foreach (var member in transitiveMemberList)
            {
                if (member is Microsoft.Graph.Models.Group)
                {
                    continue;
                }

                if (member is User user)
                {
                    var userId = await MapUser(user, norvetraGroup, group);

                    if (userId != null)
                    {
                        userIds.Add(userId);
                    }
                }
            }

            return userIds;
        }

        /// <summary>
        /// Matches an existing member by Key equal to the directory user id. New users are added
        /// with Source "AzureAD"; existing entries get fresh email and name but keep their Source.
        /// Returns the user id, or null for a non-user object.
        /// </summary>
        private async Task<string> MapUser(DirectoryObject member, UserGroup norvetraGroup, Microsoft.Graph.Models.Group group)
        {
            var groupId = group.Id;
            if (member is not User user)
            {
                _logger.Debug("Skipped non user member " + member.Id);
                return null;
            }
            var userId = user.Id;
            var norvetraUser = norvetraGroup.Users.FirstOrDefault(y => y.Key == userId);
            if (norvetraUser == null)
            {
                _logger.Debug($"Adding new user to group {group.DisplayName} with key {groupId} " +
                              $"with email {user.Mail} and id {userId}");

                norvetraUser = new UserGroupUser
                {
                    Source = "AzureAD",
                    Key = userId,
                    Email = user.Mail,
                    Name = user.DisplayName
                };
                norvetraGroup.Users.Add(norvetraUser);
            }
            else
            {
                _logger.Debug($"updating user in group {group.DisplayName} with key {groupId} " +
                              $"with email {user.Mail} and id {userId}");
                norvetraUser.Email = user.Mail;
                norvetraUser.Name = user.DisplayName;
            }

            return userId;
        }


        /// <summary>
        /// Kiota calls GetAuthorizationTokenAsync for each Graph request. Each call asks the OAuth
        /// service for the provider again and returns its current AccessToken, ignoring the request
        /// uri and context.
        /// </summary>
        private class MicrosoftTokenprovider : IAccessTokenProvider
        {
            private readonly IOAuthService _oAuthService;
            private readonly Guid providerId;

            public MicrosoftTokenprovider(IOAuthService oAuthService, Guid ProviderId)
            {
                _oAuthService = oAuthService;
                providerId = ProviderId;
            }

            public AllowedHostsValidator AllowedHostsValidator { get; }

            public async Task<string> GetAuthorizationTokenAsync(Uri uri, Dictionary<string, object> additionalAuthenticationContext = null,
                CancellationToken cancellationToken = new CancellationToken())
            {
                var result = await _oAuthService.QueryProvider(providerId);
                return result.AccessToken;
            }
        }
    }
}
