/*
 * MediatR command that pairs a notification model with its user id;
 * UpdateNotificationRequestHandler consumes it and returns nothing.
 */
using PriraTor.WebApps.Administration.API.Models.Profiles;
using JetBrains.Annotations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
	public class UpdateProfileNotificationRequest : IRequest
	{
		public UserProfileNotification Notification { get; set; }

		public string UserId { get; set; }

		/// <summary>
		/// [NotNull] is only an annotation, and the handler still checks for a null Notification.
		/// </summary>
		public UpdateProfileNotificationRequest([NotNull] UserProfileNotification notification, [NotNull] string userId)
		{
			Notification = notification;
			UserId = userId;
		}
	}
}
