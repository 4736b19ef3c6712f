/*
 * Builds and sends scheduled digest emails that summarise queue item counts on the indexing pages
 * each user has permission for. SendDigestEmails stops early when digests are disabled, no SMTP
 * host is set or today is not a configured digest day. Otherwise it loads the users due at the
 * current hour and resolves their permissions through the cache. For each user it then counts
 * items per queue over the window since the previous digest day and passes the resulting
 * UserDigest to the email service.
 */
using Autofac;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts;
using PriraTor.WebApps.Authorization.Permissions;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NodaTime;
using System.Globalization;
using System.Security.Claims;
using NodaTime.Extensions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Indexing.Notifications.Digest;

public class DigestNotificationService : IDigestNotificationService
{
    /// <summary>
    /// Root container scope; a child scope is opened from it for each user so each read context
    /// lives only for that user's digest.
    /// </summary>
    private readonly ILifetimeScope _scope;
    private readonly IProfileNotificationService _profileNotificationService;
    private readonly SettingsManager _settingsManager;
    private readonly IPageManagementService _pageManagement;
    private readonly IIndexingPermissionCache _indexingPermissionCache;
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IDigestEmailService _digestEmailService;
    private readonly ILogger _logger;

    public DigestNotificationService(
        IProfileNotificationService profileNotificationService, ILogger<DigestNotificationService> logger,
        SettingsManager settingsManager,
        ILifetimeScope scope, IPageManagementService pageManagement,
        IIndexingPermissionCache indexingPermissionCache, IAdminPermissionService adminPermissionService, IDigestEmailService digestEmailService)
    {
        _profileNotificationService = profileNotificationService;
        _logger = logger;
        _settingsManager = settingsManager;
        _scope = scope;
        _pageManagement = pageManagement;
        _indexingPermissionCache = indexingPermissionCache;
        _adminPermissionService = adminPermissionService;
        _digestEmailService = digestEmailService;
    }
    
    public async Task SendDigestEmails()
    {
        if (!_settingsManager.Cached.NotificationSettings.DigestEnabled)
        {
            _logger.LogDebug("Digest notifications disabled");
            return;
        }

        if (!canSend())
        {
            return;
        }

        var currentDateTime = DateTimeOffset.Now;

        if (!guardDigestDay(currentDateTime))
        {
            return;
        }

        // Only the hour is kept, so a run at 14:37 asks for users whose digest time is the string
        // 14:00:00.
        var digestTime = LocalTime.FromHoursSinceMidnight(currentDateTime.Hour).ToString("HH:00:00", CultureInfo.CurrentCulture);

        var users = await getUsersToNotify(digestTime, isSystemRun(currentDateTime));
        // Profiles with no email, and one fixed excluded address, are removed before any
        // permission lookups are done.
        users = users.Where(y => !string.IsNullOrEmpty(y.Email) && y.Email != "admin@localhost.norvetra").ToList();

        if (!users.Any())
        {
            _logger.LogDebug("No users to run digest for");
            return;
        }

        _logger.LogDebug($"Running digest for {users.Count} users");

        await RunDigestNotifications(users, currentDateTime);
    }

    /// <summary>
    /// An empty or whitespace SMTP host name means no mail can be sent, so the run ends without
    /// logging.
    /// </summary>
    private bool canSend()
    {
        return !_settingsManager.Cached.NotificationSettings.SmtpHostName.IsNullOrWhitespace();
    }

    /// <summary>
    /// True when the current hour equals the configured system digest time (a LocalTime with zero
    /// minutes). It tells GetDigestUsers whether this is the system-wide hour rather than only
    /// individual users' chosen hours.
    /// </summary>
    private  bool isSystemRun(DateTimeOffset currentDateTime)
    {
        _logger.LogDebug("Checking if running for system wide or possibly individual user");

        var systemDigestTime = _settingsManager.Cached.NotificationSettings.DigestTime;

        var currentDigestTime = LocalTime.FromHoursSinceMidnight(currentDateTime.Hour);
        _logger.LogDebug($"Is running for system {systemDigestTime == currentDigestTime}");


        return systemDigestTime == currentDigestTime;
    }

    private  bool guardDigestDay(DateTimeOffset currentDateTime)
    {
        // The day comes from the offset's own clock time, which is the server's local date for
        // DateTimeOffset.Now.
        var currentDay = LocalDate.FromDateTime(currentDateTime.DateTime).DayOfWeek;
        _logger.LogDebug($"Guarding for day of week. Current day: {currentDay}");

        // Entries are parsed case-insensitively; unparseable ones become IsoDayOfWeek.None (the
        // default) and are filtered out, so a list holding only bad entries never runs.
        var runsToday = _settingsManager.Cached.NotificationSettings.DigestDays.Select(d =>
        {
            return Enum.TryParse<IsoDayOfWeek>(d, true, out var parsed) ? parsed : default;
        })
            .Where(d => d != default).Any(d => d == currentDay);

        _logger.LogDebug($"Scheduled to run for current day: {runsToday}");

        return  runsToday;
    }

    private async Task<List<IProfile>> getUsersToNotify(string digestTime, bool isSystemRun)
    {
        return await _profileNotificationService.GetDigestUsers(digestTime, isSystemRun);
    }

    private async Task RunDigestNotifications(List<IProfile> users, DateTimeOffset runTime)
    {
        var mappedUsers = new List<IUserPermissions>();

        // Every profile is first turned into a claims principal and has its permissions fetched,
        // before any digest is built.
        foreach (var user in users.Select(MapProfile))
        {
            var userPermissions = await _indexingPermissionCache.GetOrAddPermissions(user, true);
            mappedUsers.Add(userPermissions);
        }
        
        foreach (var user in mappedUsers)
        {
            // The child scope and its IndexingReadContext are both disposed once this user's
            // digest is sent, so no context is shared between users.
            using (var scope = _scope.BeginLifetimeScope())
            {
                using (var rm = scope.Resolve<IndexingReadContext>())
                {
                    // The profile is matched back by IdentityId; First throws if no profile has
                    // this UserId.
                    await SendDigestNotification(rm, user, runTime, users.First(y => y.IdentityId == user.UserId));
                }
            }

            if (user.IsNotificationPermission)
            {
                await _indexingPermissionCache.ClearPermissionsForUser(user.UserId);
            }
        }
    }
    
    /// <summary>
    /// Returns the half-open window [previous digest day at this hour, this hour) used to count
    /// recent items, with both ends truncated to the whole hour and keeping the run's offset.
    /// </summary>
    private  (DateTimeOffset, DateTimeOffset) getLastRunTime(DateTimeOffset runTime)
    {
        var currentDateTime =
            new DateTimeOffset(
                runTime.Year, 
                runTime.Month,
                runTime.Day, 
                runTime.Hour, 
                0, 
                0, 
                runTime.Offset);

        var prevRunDateTime = currentDateTime;

        var currentDay = LocalDate.FromDateTime(runTime.DateTime).DayOfWeek;
        var asc = _settingsManager.Cached.NotificationSettings.DigestDays
            .Select(d =>
            {
                return Enum.TryParse<IsoDayOfWeek>(d, true, out var parsed) ? parsed : default;
            })
            .Where(d => d != default)
            .Select(d => d)
            .OrderBy(d => d)
            .ToList();

        // Picks the latest configured day earlier in the week, or wraps to the latest day overall.
        // guardDigestDay has already confirmed today is configured, so the list is not empty when
        // Max runs.
        var prevRun = asc
            .Where(y => y < currentDay)
            .LastOrDefault();

        if (prevRun == default)
        {
            prevRun = asc
                .Max();
        }

        // With Monday=1 to Sunday=7: if only Monday is configured and today is Monday, the window
        // goes 7 days back. With Monday and Wednesday configured and today Wednesday, it goes 3-1
        // = 2 days back. With Monday and Friday configured and today Monday, it wraps 1+(7-5) = 3
        // days back to Friday.
        if (prevRun == currentDay)
        {
            prevRunDateTime = prevRunDateTime.AddDays(-7);
        }
        else if (prevRun == default)
        {
            prevRunDateTime = prevRunDateTime.AddDays(-1);
        }
        else if (prevRun < currentDay)
        {
            prevRunDateTime = prevRunDateTime.AddDays(-((int)currentDay-(int)prevRun));
        }
        else
        {
            var daysToAdd = (int)currentDay+(7-((int)prevRun));
            prevRunDateTime = prevRunDateTime.AddDays(-daysToAdd);
        }
        
        return (prevRunDateTime, currentDateTime);
    }

    private  async Task SendDigestNotification(
        IndexingReadContext rm, 
        IUserPermissions userPermissions, 
        DateTimeOffset runTime, 
        IProfile user)
    {
        // The same window applies to every queue in this user's digest.
        var runTimes = getLastRunTime(runTime);
        

        _ = userPermissions.PagePermissions
            .SelectMany(p =>
            {
                return p.QueueTypePermissions.SelectMany(qt => qt.QueuePermissions);
            }).ToList();

        var userDigest = new UserDigest(user);
        foreach (var page in userPermissions.PagePermissions)
        {
            var currentPage = _pageManagement.GetPage<IIndexingPage>(page.PageId);
                
            var newPageDigest = new UserDigestPage(currentPage);
            
            foreach (var queueType in page.QueueTypePermissions)
            {
                // This is null when the page has no queue type with this id, and it is passed on
                // as is.
                var currentQueueType = currentPage.QueueTypes
                    .FirstOrDefault(y => y.Id == queueType.QueueTypeId);

                // Permissions are grouped by queue id so a queue reached through several
                // permissions is counted and listed only once.
                foreach (var queue in queueType.QueuePermissions
                             .GroupBy(q => q.QueueId))
                {
                    // TotalItems counts every item still Enqueued, whatever its age.
                    var queueTotal = await rm.Items.Where(i => 
                        i.QueueId == queue.Key && 
                        i.Status == Status.Enqueued).LongCountAsync();

                    var queueIndexedTotalSincePrev = await rm.Items.Where(i => 
                        i.QueueId == queue.Key &&
                        i.Status == Status.Indexed).Where(i => 
                        i.Indexed >= runTimes.Item1 && 
                        i.Indexed < runTimes.Item2).LongCountAsync();

                    // Counts only items added in the window that are still Enqueued; items both
                    // added and indexed within the window are not included here.
                    var queueTotalSincePrev = await rm.Items.Where(i => 
                        i.QueueId == queue.Key &&
                        i.Status == Status.Enqueued).Where(i => 
                        i.Added >= runTimes.Item1 && 
                        i.Added < runTimes.Item2).LongCountAsync();


                    // The queue name is taken from the first permission in the group.
                    var newQueueDigest = new UserDigestQueue(currentQueueType!, queue.Key)
                    {
                        ItemsSinceLastEmail = queueTotalSincePrev,
                        IndexedItemsSinceLastEmail = queueIndexedTotalSincePrev,
                        TotalItems = queueTotal,
                        QueueName = queue.First().QueueName,
                        QueueId = queue.Key
                    };

                    newPageDigest.Queues.Add(newQueueDigest);
                }
            }
            
            userDigest.Pages.Add(newPageDigest);
        }

        await _digestEmailService.SendDigestEmail(user, userDigest);
    }

    /// <summary>
    /// Builds the principal that the permission cache receives. A null email becomes an empty
    /// string, and the "Basic" authentication type makes the identity count as authenticated.
    /// </summary>
    private ClaimsPrincipal MapProfile(IProfile user)
    {
        var claims = new List<Claim>
        {
            new Claim(ClaimTypes.Email, user.Email ?? string.Empty),
            new Claim(ClaimTypes.Name, user.Name),
            new Claim(ClaimTypes.NameIdentifier, user.IdentityId)
        };
        var identity = new ClaimsIdentity(claims, "Basic");
        

        // The admin check sees the identity before any role is added; a matching user gets the
        // Administrator role claim at most once.
        if (_adminPermissionService.IsOtherAdmin(new ClaimsPrincipal(identity)))
        {
            if (!identity.HasClaim(c =>
                    c.Type == identity.RoleClaimType && c.Value == NorvetraRoles.Administrator))
            {
                identity.AddClaim(new Claim(identity.RoleClaimType, NorvetraRoles.Administrator));
            }
        }

        return new ClaimsPrincipal(identity);
    }
}
