/*
 * Builds the list of candidates that permissions can be granted to. Candidates come from four
 * sources: users and role groups from the authentication service, NORVETRA groups from cached
 * settings, and profiles from the profile service. Each private query method checks
 * request.Model.Types, where null means every kind, and filters by the text of the first search
 * term only. Handle combines the first three sources, adds only those profiles that don't match a
 * user entry, and returns everything ordered by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization.PermissionService;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Authorization.Handlers
{
    public class QueryAuthorizationQueryHandler : IRequestHandler<QueryAuthorizationQuery, IEnumerable<AuthorizationEntryModel>>
    {
        private readonly IAuthenticationService _authorizationService;
        private readonly ILogger<QueryAuthorizationQueryHandler> _logger;
        private readonly SettingsManager _settingsManager;
        private readonly IProfileService _profileService;

        public QueryAuthorizationQueryHandler(
            IAuthenticationService authorizationService,
            ILogger<QueryAuthorizationQueryHandler> logger,
            SettingsManager settingsManager,
            IProfileService profileService
        )
        {
            _authorizationService = authorizationService;
            _logger = logger;
            _settingsManager = settingsManager;
            _profileService = profileService;
        }


        /// <summary>
        /// Merges users, groups, NORVETRA groups and profiles into one list of permission candidates,
        /// sorted by name.
        /// </summary>
        public async Task<IEnumerable<AuthorizationEntryModel>> Handle(QueryAuthorizationQuery request,
            CancellationToken cancellationToken)
        {
            // The Select and Union chain is deferred, so nothing runs here. It is enumerated by
            // the profile filter below, once per profile, and again by the final ordering. A role
            // entry falls back to its name for its Id when the group has no id.
            var results = getUsers(request).Select(user => new AuthorizationEntryModel
            {
                Id = user.Id,
                Name = user.DisplayName,
                Type = "user",
                Email = user.Email
            }).Union(getGroups(request).Select(group => new AuthorizationEntryModel
            {
                Id = group.Id ?? group.Name,
                Name = group.Name,
                Type = "role"
            })).Union(getNorvetraGroups(request).Select(group => new AuthorizationEntryModel
            {
                Id = group.Id.ToString(),
                Name = group.Name,
                Type = "norvetraGroup"
            }));

            // Profiles are fetched even when the other sources return nothing. The Any check then
            // skips the filtering step when there are none.
            var profiles = await getProfileUsers(request);
            if (profiles.Any())
            {
                // A profile is dropped when a user entry already has the same id or the same
                // non-empty email, ignoring case, so one person is not listed twice.
                profiles = profiles
                    .Where(profile => !results
                        .Any(user => user.Type == "user" &&
                                     (string.Equals(user.Id, profile.Id,
                                          System.StringComparison.InvariantCultureIgnoreCase) ||
                                      (!string.IsNullOrEmpty(user.Email) &&
                                       string.Equals(user.Email, profile.Email,
                                           System.StringComparison.InvariantCultureIgnoreCase))))
                    ).ToList();
                // Concat is used rather than Union, so profiles that passed the filter are
                // appended as they are.
                results = results.Concat(profiles.Select(profile => new AuthorizationEntryModel
                {
                    Id = profile.Id,
                    Name = profile.DisplayName,
                    Type = "profile",
                    Email = profile.Email
                }));
            }

            // The sort is by display name only. Entries of different types with the same name keep
            // their relative order, because OrderBy is stable.
            return results.OrderBy(y => y.Name);
        }

        /// <summary>
        /// Returns user summaries only when the service allows queries and the "user" type was
        /// requested. Otherwise it returns an empty sequence.
        /// </summary>
        private IEnumerable<PriraTor.WebApps.Authorization.PermissionService.UserSummary> getUsers(QueryAuthorizationQuery request)
        {
            if (!_authorizationService.CanQuery)
            {
                return Enumerable.Empty<PriraTor.WebApps.Authorization.PermissionService.UserSummary>();
            }

            var query = Enumerable.Empty<PriraTor.WebApps.Authorization.PermissionService.UserSummary>();

            if (request.Model.Types == null || request.Model.Types.Contains("user"))
            {
                _logger.LogDebug("Querying users using {@terms}", request.Model.Terms);

                // Only the first term is passed on. For example, terms ["ann", "bob"] search for
                // "ann" only. If there are no terms, the filter's Term is null.
                query = _authorizationService.GetUsers(new UserSearchFilter
                {
                    Term = request.Model.Terms.FirstOrDefault()?.Term
                });
            }

            return query;
        }
        
        [System.Obsolete("No longer supported. Use NORVETRA Groups")]
        private IEnumerable<GroupSummary> getGroups(QueryAuthorizationQuery request)
        {
            // Both CanQuery and the model's AllowGroupQuery flag must be true, or no groups are
            // returned.
            if (!_authorizationService.CanQuery || !request.Model.AllowGroupQuery)
            {
                return Enumerable.Empty<GroupSummary>();
            }

            var query = Enumerable.Empty<GroupSummary>();

            if (request.Model.Types == null || request.Model.Types.Contains("role"))
            {
                _logger.LogDebug("Querying groups using {@terms}", request.Model.Terms);

                // The match is a lowercase substring test. When there is no term, the empty string
                // matches every group. For example, term "Adm" matches "Administrators".
                query = _authorizationService.GetGroups().Where(summary =>
                    summary.Name.ToLower().Contains(request.Model.Terms.FirstOrDefault()?.Term?.ToLower() ?? "")
                );
            }

            return query;
        }
        
        /// <summary>
        /// NORVETRA groups come from the cached settings and do not depend on CanQuery.
        /// </summary>
        private IEnumerable<NorvetraGroupSummary> getNorvetraGroups(QueryAuthorizationQuery request)
        {
            // Starts empty, so this source adds nothing unless "norvetraGroup" is requested or
            // Types is null.
            var query = Enumerable.Empty<NorvetraGroupSummary>();
            
            if (request.Model.Types == null || request.Model.Types.Contains("norvetraGroup"))
            {
                _logger.LogDebug("Querying norvetra groups using {@terms}", request.Model.Terms);
                
                 // Keeps enabled groups with a non-empty name containing the first term, ignoring
                 // case. A fixed service-type string is set on each summary. ToList runs the
                 // filter once here, so the later enumerations of results reuse this list.
                 query = _settingsManager.Cached.UserGroupConfiguration.Groups.Where(y =>
                    y.Enabled && !string.IsNullOrEmpty(y.Name) && y.Name.Contains(request.Model.Terms.FirstOrDefault()?.Term ?? "", System.StringComparison.InvariantCultureIgnoreCase)).Select(
                    y => new NorvetraGroupSummary()
                    {
                        Id = y.Id,
                        Name = y.Name,
                        ServiceType = "http://norvetra.prirator.com.au/security/authenticationTypes/none"
                    }).ToList();
            }

            return query;
        }

        /// <summary>
        /// Maps profile-service results to summaries: the profile's Name becomes DisplayName and
        /// its IdentityId becomes Id. That Id is what the duplicate check in Handle compares
        /// against user ids.
        /// </summary>
        private async Task<List<ProfileSummary>> getProfileUsers(QueryAuthorizationQuery request)
        {
            if (request.Model.Types == null || request.Model.Types.Contains("profile"))
            {
                _logger.LogDebug("Querying profiles using {@terms}", request.Model.Terms);
                // A missing term becomes an empty string here, unlike getUsers, which passes null.
                var searchTerm = request.Model.Terms.FirstOrDefault()?.Term ?? "";
                
                var profiles = await _profileService.QueryUsers(new ProfileSearch
                {
                    Term = searchTerm
                });

                return profiles.Select(profile => new ProfileSummary
                {
                    Email = profile.Email,
                    DisplayName = profile.Name,
                    Id = profile.IdentityId
                }).ToList();
            }

            // A new empty list is returned when profiles are not requested, so Handle's Any check
            // sees no items.
            return new List<ProfileSummary>();
        }
    }
}
