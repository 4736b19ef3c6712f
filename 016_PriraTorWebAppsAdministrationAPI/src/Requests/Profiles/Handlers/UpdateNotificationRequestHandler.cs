/*
 * Updates a user's page notification setting. The profile summary is loaded, and when both it and
 * the supplied notification exist, their fields go to the service's create-or-update call along
 * with the notification's own id.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handlers
{
	public class UpdateNotificationRequestHandler : IRequestHandler<UpdateProfileNotificationRequest>
	{
		private readonly IProfileService _profileService;
		private readonly IProfileNotificationService _profileNotificationService;
		
		public UpdateNotificationRequestHandler(IProfileService profileService,
			IProfileNotificationService profileNotificationService)
		{
			_profileService = profileService;
			_profileNotificationService = profileNotificationService;
		}
		
		public async Task Handle(UpdateProfileNotificationRequest request, CancellationToken cancellationToken)
		{
			var profile = await _profileService.GetSummary(request.UserId);
			
			if (profile == null)
			{
				// A missing user or a missing notification returns silently without raising an
				// error.
				return;
			}

			if (request.Notification == null)
			{
				return;
			}
			
			// The add handler passes null as the id, while this handler forwards the existing
			// notification id, so that entry is identified.
			await _profileNotificationService.CreateOrUpdateNotification(profile, 
				request.Notification.Id,
				request.Notification.PageId,
				request.Notification.NotificationType,
				request.Notification.Enabled,
				request.Notification.NotificationFrequency);
		}
	}
}
