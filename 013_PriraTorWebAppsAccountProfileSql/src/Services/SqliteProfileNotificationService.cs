/*
 * Creates, updates, deletes and timestamps a profile's notification subscriptions, and selects the
 * profiles due for a digest run. Each lookup goes through the owning profile's Notifications, so
 * an id from another profile counts as not found. The queries here are tracked, so edits to a
 * loaded notification persist on SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Notifications;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services
{
    public class SqliteProfileNotificationService : IProfileNotificationService
    {
        private readonly SqliteProfileContext _context;

        public SqliteProfileNotificationService(SqliteProfileContext context)
        {
            _context = context;
        }

        public async Task CreateOrUpdateNotification(IProfile profile, Guid? id, string pageId, string notificationType,
            bool enabled, long? notificationFrequency)
        {
            // A null id never equals a stored key, so a null id always takes the create branch.
            var notification = await _context.Profiles
                .Where(p => p.Id == profile.Id)
                .SelectMany(p => p.Notifications)
                .Where(n => n.Id == id)
                .FirstOrDefaultAsync();

            if (notification == null)
            {
                // The new subscription has LastNotified left null and is written by the save
                // below.
                await _context.Notifications
                    .AddAsync(new ProfileNotification
                    {
                        Id = new Guid(),
                        ProfileId = profile.Id,
                        PageId = pageId,
                        NotificationType = notificationType,
                        Enabled = enabled,
                        NotificationFrequency = notificationFrequency
                    });
            }
            else
            {
                // An update overwrites the four editable fields but keeps LastNotified and
                // ProfileId.
                notification.Enabled = enabled;
                notification.PageId = pageId;
                notification.NotificationType = notificationType;
                notification.NotificationFrequency = notificationFrequency;
            }

            await _context.SaveChangesAsync();
        }

        public async Task DeleteNotification(IProfile profile, Guid id)
        {
            var notification = await _context.Profiles
                .Where(p => p.Id == profile.Id)
                .SelectMany(p => p.Notifications)
                .Where(n => n.Id == id)
                .FirstOrDefaultAsync();

            if (notification != null)
            {
                _context.Notifications.Remove(notification);
                await _context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Returns profiles whose DigestTime equals digestTime. A system run also includes profiles
        /// with no DigestTime set. With isSystemRun false, those null-DigestTime profiles are
        /// excluded. Notifications are eagerly loaded so callers can inspect each profile's
        /// subscriptions.
        /// </summary>
        public async Task<List<IProfile>> GetDigestUsers(string digestTime, bool isSystemRun)
        {
            return (await _context.Profiles
                    .AsNoTracking()
                    .Include(y => y.Notifications)
                    .Where(y => y.DigestTime == digestTime || (isSystemRun && y.DigestTime == null))
                    .ToListAsync())
                .Select(dto => new SqliteProfile(dto)).Cast<IProfile>()
                .ToList();
        }

        /// <summary>
        /// Stamps local current time on the subscription; an id that is not found for this profile
        /// changes nothing.
        /// </summary>
        public async Task UpdateLastNotified(IProfile profile, Guid id)
        {
            var notification = await _context.Profiles
                .Where(p => p.Id == profile.Id)
                .SelectMany(p => p.Notifications)
                .Where(n => n.Id == id)
                .FirstOrDefaultAsync();

            if (notification != null)
            {
                notification.LastNotified = DateTimeOffset.Now;
                await _context.SaveChangesAsync();
            }
        }
    }
}
