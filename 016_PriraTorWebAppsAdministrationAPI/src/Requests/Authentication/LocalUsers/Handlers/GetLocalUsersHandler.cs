/*
 * Returns one page of local users. An optional filter matches a case-insensitive substring of the
 * username or the email address. TotalCount counts all users, while Count counts the matches
 * before paging. Each user is returned as a new LocalUser with email, username and display name
 * only.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers
{
    public static class GetLocalUsersHandler
    {
        public class Handler : IRequestHandler<GetLocalUsersRequest, GetLocalUsersResponse>
        {
            private readonly SettingsManager _settingsManager;

            public Handler(SettingsManager settingsManager)
            {
                _settingsManager = settingsManager;
            }

            public Task<GetLocalUsersResponse> Handle(GetLocalUsersRequest request, CancellationToken cancellationToken)
            {
                // AsQueryable wraps the in-memory list, so the LINQ operators below run in
                // process.
                var query = (_settingsManager.Cached.LocalUsersSettings.Users).AsQueryable();
                var totalCount = query.Count();
                
                if (!string.IsNullOrEmpty(request.Filter))
                {
                    var requestFilter = request.Filter.ToLower();
                    // A user matches when the lowercased filter occurs in either the username or
                    // the email. Example: "smi" matches a user named "JSmith".
                    query = query.Where(user => user.UserName.ToLower().Contains(requestFilter) || user.EmailAddress.ToLower().Contains(requestFilter));
                }

                var count = query.Count();

                // Paging applies after filtering. Example: 25 matches with Skip 20 and Take 10
                // return 5 users while Count stays 25. The projection leaves Password unset.
                query = query.Skip(request.Skip).Take(request.Take).Select(user => new Infrastructure.Models.LocalUser

                {
                    EmailAddress = user.EmailAddress,
                    UserName = user.UserName,
                    DisplayName = user.DisplayName
                });

                var users = query.ToList();

                return Task.FromResult(new GetLocalUsersResponse
                {
                    TotalCount = totalCount,
                    Count = count,
                    LocalUsers = users
                    
                });
            }
        }
    }
}
