/*
 * Returns the signed-in user's notifications, mapped from the profile's Notifications through
 * NotificationProfile.
 */
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Account.API.Models.Notifications;
using PriraTor.WebApps.Account.Profile;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests.Handlers
{
    public class GetNotificationsRequestHandler : IRequestHandler<GetNotificationsRequest, List<UserNotification>>
    {
        /// <summary>
        /// The mapper is built once per type and shared by all instances, so the mapping
        /// configuration is not rebuilt on every request.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.AddProfile<NotificationProfile>()).CreateMapper();

        private readonly IProfileService _profileService;
        private readonly IPrincipal _user;

        public GetNotificationsRequestHandler(IProfileService profileService, IPrincipal user)
        {
            _profileService = profileService;
            _user = user;
        }
        
        public async Task<List<UserNotification>> Handle(GetNotificationsRequest request, CancellationToken cancellationToken)
        {
            var userProfile = await _profileService.GetSummary(_user.GetUserId());
            // With no profile the result is null, not an empty list, so callers must check for
            // null.
            if (userProfile == null)
            {
                return null;
            }

            return Mapper.Map<List<UserNotification>>(userProfile.Notifications);
        }
    }
}
