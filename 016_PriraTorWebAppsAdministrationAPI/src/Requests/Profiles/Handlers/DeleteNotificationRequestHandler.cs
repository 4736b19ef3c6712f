/*
 * Deletes one notification of a user. The profile summary is loaded by user id and, when it is
 * found, the notification with the request's Id is deleted through the notification service.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handlers
{
	public class DeleteNotificationRequestHandler : IRequestHandler<DeleteProfileNotificationRequest>
	{
		private readonly IProfileService _profileService;
		private readonly IProfileNotificationService _profileNotificationService;
		
		public DeleteNotificationRequestHandler(IProfileService profileService,
			IProfileNotificationService profileNotificationService)
		{
			_profileService = profileService;
			_profileNotificationService = profileNotificationService;
		}
		
		public async Task Handle(DeleteProfileNotificationRequest request, CancellationToken cancellationToken)
		{
			var profile = await _profileService.GetSummary(request.UserId);
			
			if (profile == null)
			{
				// An unknown user ends the call silently, and the caller gets no error.
				return;
			}
			
			await _profileNotificationService.DeleteNotification(profile, request.Id);
		}
	}
}
