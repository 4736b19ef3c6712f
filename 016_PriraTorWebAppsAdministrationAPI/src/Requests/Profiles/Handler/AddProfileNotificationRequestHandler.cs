/*
 * Creates a page notification setting for a user. The profile summary is looked up by user id.
 * Only when it and the supplied notification both exist are the notification's fields passed to
 * the notification service.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
	public class AddProfileNotificationRequestHandler : IRequestHandler<AddProfileNotificationRequest>
	{
		private readonly IProfileService _profileService;
		private readonly IProfileNotificationService _profileNotificationService;
		
		public AddProfileNotificationRequestHandler(IProfileService profileService,
			IProfileNotificationService profileNotificationService)
		{
			_profileService = profileService;
			_profileNotificationService = profileNotificationService;
		}
		
		public async Task Handle(AddProfileNotificationRequest request, CancellationToken cancellationToken)
		{
			var profile = await _profileService.GetSummary(request.UserId);
			
			if (profile == null)
			{
				// An unknown user ends the call silently and is not reported as an error.
				return;
			}

			if (request.Notification == null)
			{
				return;
			}
			
			// The id argument is null here, whereas the update handler passes the notification's
			// own id to this same call.
			await _profileNotificationService.CreateOrUpdateNotification(profile, 
				null,
				request.Notification.PageId,
				request.Notification.NotificationType,
				request.Notification.Enabled,
				request.Notification.NotificationFrequency);
		}
	}
}
