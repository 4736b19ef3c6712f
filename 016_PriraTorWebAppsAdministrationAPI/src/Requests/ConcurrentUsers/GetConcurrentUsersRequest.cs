/*
 * Defines two MediatR requests about concurrent user sessions. One lists the sessions for a
 * licensed module, and the other targets one session, identified by module, user and session ids,
 * for removal.
 */
using PriraTor.WebApps.Administration.API.Models.ConcurrentUsers;
using PriraTor.WebApps.License.ConcurrentUsers;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.ConcurrentUsers
{
    public class GetConcurrentUsersRequest : IRequest<GetConcurrentUsersModel>
    {
        public string Module { get; set; }

        public GetConcurrentUsersRequest(string module)
        {
            Module = module;
        }
    }

    public class RemoveUserSessionRequest : IRequest<ConcurrentUser>
    {
        public string Module { get; set; }
        public string UserId { get; set; }
        public string SessionId { get; set; }

        /// <summary>
        /// The parameter order is module, sessionId, userId, which is not the order of the
        /// properties. Callers must pass the session id second.
        /// </summary>
        public RemoveUserSessionRequest(string module, string sessionId, string userId)
        {
            this.UserId = userId;
            this.Module = module;
            this.SessionId = sessionId;
        }
    }
}
