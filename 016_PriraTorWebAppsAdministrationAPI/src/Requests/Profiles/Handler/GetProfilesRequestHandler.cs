/*
 * Serves a paged, filtered and sorted list of user profiles from the storage context. Handle
 * builds one read-only query that loads notifications, manager, permission delegates and
 * user-defined values, and drops the profile whose IdentityId is "admin". It then applies
 * filterProfiles and sortProfiles, counts the matches before paging, fetches only the requested
 * page, and wraps each row in SqliteProfile and then UserProfile for the response.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Storage;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile.Sqlite;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class GetProfilesRequestHandler : IRequestHandler<GetProfilesRequest, GetUserProfilesResponse>
    {
        readonly StorageContext _storageContext;

        public GetProfilesRequestHandler(StorageContext storageContext)
        {
            _storageContext = storageContext;
        }

        public async Task<GetUserProfilesResponse> Handle(GetProfilesRequest request, CancellationToken cancellationToken)
        {
            // AsNoTracking because the rows are only read and converted, so the context keeps no
            // change tracking for them.
            IQueryable<PriraTor.WebApps.Administration.Storage.Dto.Profiles.Profile> profilesQuery = _storageContext.Profiles.AsNoTracking()
              .Include(p => p.Notifications)
              .Include(p => p.ManagerProfile)
              .Include(p => p.PermissionDelegates)
              .Include(p => p.UserDefinedValues)
              .AsQueryable();

            //check not supper admin           
            profilesQuery = profilesQuery.Where(profile => profile.IdentityId != "admin");

            profilesQuery = filterProfiles(request.Filter, profilesQuery);

            profilesQuery = sortProfiles(request.Sort, profilesQuery);
            
            // Counted after filtering but before Skip/Take, so Count is the total number of
            // matches: with 57 matches, Skip 20 and Take 20, the response has Count 57 and 20
            // profiles.
            var count = await profilesQuery.CountAsync();
       
            // Paging comes after sortProfiles, so each page is cut from the ordered results.
            profilesQuery = profilesQuery.Skip(request.Skip).Take(request.Take);

            var models = await profilesQuery.ToListAsync();
            // Conversion runs in memory after ToListAsync; each stored row passes through
            // SqliteProfile into the UserProfile API model.
            var selection = models.Select(y => new SqliteProfile(y)).Select(y => new UserProfile(y)).ToList();

            var response = new GetUserProfilesResponse
            {
                Count = count,
                Profiles = selection
            };

            return response;
        }

        IQueryable<PriraTor.WebApps.Administration.Storage.Dto.Profiles.Profile> filterProfiles(string filter, IQueryable<PriraTor.WebApps.Administration.Storage.Dto.Profiles.Profile> source)
        {
            // A null or empty filter leaves the query unchanged.
            if (string.IsNullOrEmpty(filter))
            {
                return source;
            }

            // Each field is matched as a SQL LIKE substring (%filter%), and a match on any one
            // field keeps the profile, including a match on the manager's display name.
            source = source.Where(y =>
                       EF.Functions.Like(y.Email, $"%{filter}%")
                    || EF.Functions.Like(y.IdentityId, $"%{filter}%")
                    || EF.Functions.Like(y.Surname, $"%{filter}%")
                    || EF.Functions.Like(y.DisplayName, $"%{filter}%")
                    || EF.Functions.Like(y.ManagerProfile.DisplayName, $"%{filter}%")
                    || EF.Functions.Like(y.GivenName, $"%{filter}%"));

            return source;
        }


        IQueryable<PriraTor.WebApps.Administration.Storage.Dto.Profiles.Profile> sortProfiles(string sort, IQueryable<PriraTor.WebApps.Administration.Storage.Dto.Profiles.Profile> query)
        {
            if (string.IsNullOrEmpty(sort))
            {
                // With no sort given, the newest profiles by Created come first.
                return query.OrderByDescending(y => y.Created);
            }

            // Leading '-' or '+' characters are stripped and the name is lower-cased, so "-Email"
            // sorts by Email descending, while "+email" or "email" sorts ascending.
            var propertyName = sort?.TrimStart('-', '+')?.ToLower();
            var descending = sort?.FirstOrDefault() == '-';

            switch (propertyName)
            {
                case "identityid":
                    return descending ? query.OrderByDescending(dto => dto.IdentityId) : query.OrderBy(dto => dto.IdentityId);

                case "name":
                    return descending ? query.OrderByDescending(dto => dto.DisplayName) : query.OrderBy(dto => dto.DisplayName);
                case "email":
                    return descending ? query.OrderByDescending(dto => dto.Email) : query.OrderBy(dto => dto.Email);
                case "lastactive":
                    return descending ? query.OrderByDescending(dto => dto.LastActive) : query.OrderBy(dto => dto.LastActive);
                case "manager":
                    return descending ? query.OrderByDescending(dto => dto.ManagerProfile.DisplayName) : query.OrderBy(dto => dto.ManagerProfile.DisplayName);
                default:
                    // Unrecognised property names fall back to the same Created-descending order
                    // used when no sort is given.
                    return query.OrderByDescending(y => y.Created);
            }
        }
    }
}
