/*
 * Marks one concurrent user session as removed by finding it in the concurrent user service's list
 * and changing that entry in place. It returns the entry, or null when no session matches.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.ConcurrentUsers;
using PriraTor.WebApps.License.ConcurrentUsers;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.ConcurrentUsers.Handler
{
    public class RemoveUserSessionHandler : IRequestHandler<RemoveUserSessionRequest, ConcurrentUser>
    {
        private IConcurrentUserService _concurrentUserService;

        public RemoveUserSessionHandler(IConcurrentUserService concurrentUserService)
        {
            _concurrentUserService = concurrentUserService;
        }

        public async Task<ConcurrentUser> Handle(RemoveUserSessionRequest request, CancellationToken cancellationToken)
        {
            // All three of user id, module and session id must match exactly. Only the first match
            // is changed.
            var user = _concurrentUserService.ConcurrentUsers.Where(y => y.UserId == request.UserId && y.Module == request.Module && y.SessionId == request.SessionId).FirstOrDefault();
            if (user != null)
            {
                // The shared entry is changed directly and nothing is saved here. Because IsActive
                // becomes false, GetConcurrentUsersHandler no longer counts this session.
                user.SessionRemoved = true;
                user.IsActive = false;
            }
            
            return user;
        }
    }
}
