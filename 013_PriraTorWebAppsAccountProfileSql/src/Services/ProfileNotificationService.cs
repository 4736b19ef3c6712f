/*
 * Stores and queries per-profile notification settings through an Entity Framework StorageContext.
 * Each write method looks a notification up only among those owned by the given profile, so an id
 * that belongs to another profile is treated as not found. Changes are saved at once with
 * SaveChangesAsync. The two read methods load profiles untracked, with their notifications and
 * user-defined values, and wrap each one in a SqliteProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Administration.Storage;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services;

public class ProfileNotificationService : IProfileNotificationService
{
    private readonly StorageContext _context;

    public ProfileNotificationService(StorageContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Upserts by id within the profile: if no matching notification is found, a new row is added
    /// with Id set to Guid.Empty; otherwise the existing row is overwritten.
    /// </summary>
    public async Task CreateOrUpdateNotification(IProfile profile, Guid? id, string pageId, string notificationType, bool enabled, long? notificationFrequency)
    {
        var notification = await _context.Profiles
            .Where(p => p.Id == profile.Id)
            .SelectMany(p => p.Notifications)
            .Where(n => n.Id == id)
            .FirstOrDefaultAsync();

        if (notification == null)
        {
            await _context.Notifications.AddAsync(new Administration.Storage.Dto.Profiles.ProfileNotification
            {
                Id = Guid.Empty,
                ProfileId = profile.Id,
                PageId = pageId,
                NotificationType = notificationType,
                Enabled = enabled,
                NotificationFrequency = notificationFrequency
            });
        }
        else
        {
            // The entity came from a tracked query, so setting its properties is enough for
            // SaveChangesAsync to write them.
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

        // An unknown id, or one owned by another profile, does nothing and saves nothing.
        if (notification != null)
        {
            _context.Notifications.Remove(notification);
            await _context.SaveChangesAsync();
        }
    }

    public async Task<List<IProfile>> GetDigestUsers(string digestTime, bool isSystemRun)
    {
        var dtos =  await _context.Profiles.AsNoTracking()
            .Include(dto => dto.Notifications)
            .Include(dto => dto.UserDefinedValues)
            .Where(y => y.DigestTime == digestTime || (isSystemRun && y.DigestTime == null))
            .ToListAsync();

        return dtos.Select(dto => (IProfile)new SqliteProfile(dto)).ToList();
    }

    public async Task<List<IProfile>> GetIntraySummaryUsers(string intrayTime, string intrayDay, bool isSystemRun)
    {
        var dtos =  await _context.Profiles.AsNoTracking()
            .Include(dto => dto.Notifications)
            .Include(dto => dto.UserDefinedValues)
            .Where(y => y.IntrayTime == intrayTime || (isSystemRun && y.IntrayTime == null))
            .Where(y => EF.Functions.Like(y.IntrayDays, string.Format("%{0}%", intrayDay)) || (isSystemRun && y.IntrayDays == null))
            .ToListAsync();

        return dtos.Select(dto => (IProfile)new SqliteProfile(dto)).ToList();
    }

    public async Task UpdateLastNotified(IProfile profile, Guid id)
    {
        var notification = await _context.Profiles
            .Where(p => p.Id == profile.Id)
            .SelectMany(p => p.Notifications)
            .Where(n => n.Id == id)
            .FirstOrDefaultAsync();

        if (notification != null)
        {
            // Records the server's local time, including its offset.
            notification.LastNotified = DateTimeOffset.Now;
            await _context.SaveChangesAsync();
        }
    }
}
