/*
 * Runs the scheduled intray summary. When summaries are enabled and an SMTP host is set, it picks
 * the users due at the current hour and rebuilds each one's indexing permissions from a claims
 * principal made from their profile. It then counts the enqueued items in every queue they can see
 * and hands the per-page, per-queue counts to the email service. A run counts as system-wide only
 * on a configured day at the configured hour. Each user's counts are read through a fresh database
 * context from a child lifetime scope, and the three small classes at the end carry the counts to
 * the email templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Util;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NodaTime;
using System.Security.Claims;
using PriraTor.WebApps.Indexing.Extensions;

namespace PriraTor.WebApps.Indexing.Notifications.IntraySummary
{
    public class IntraySummaryNotificationService : IIntraySummaryNotificationService
    {

        private readonly IProfileNotificationService _profileNotificationService;
        private readonly ILogger _logger;
        private readonly SettingsManager _settingsManager;
        private readonly ILifetimeScope _scope;
        private readonly IPageManagementService _pageManagement;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IAdminPermissionService _adminPermissionService;

        private readonly IIntraySummaryEmailService _IntraySummaryEmailService;

        public IntraySummaryNotificationService(
            IProfileNotificationService profileNotificationService,
            ILogger<IntraySummaryNotificationService> logger,
            SettingsManager settingsManager,
            ILifetimeScope scope,
            IPageManagementService pageManagement,
            IIndexingPermissionCache indexingPermissionCache,
            IAdminPermissionService adminPermissionService,
            IIntraySummaryEmailService IntraySummaryEmailService)
        {
            _profileNotificationService = profileNotificationService;
            _logger = logger;
            _settingsManager = settingsManager;
            _scope = scope;
            _pageManagement = pageManagement;
            _indexingPermissionCache = indexingPermissionCache;
            _adminPermissionService = adminPermissionService;
            _IntraySummaryEmailService = IntraySummaryEmailService;
        }

        public async Task SendIntraySummaryEmails()
        {
            if (!_settingsManager.Cached.NotificationSettings.IntraySummaryEnabled)
            {
                _logger.LogDebug("Intray Summary notifications disabled");
                return;
            }

            if (!canSend())
            {
                return;
            }

            var currentDateTime = DateTimeOffset.Now;
            // Only the local hour is kept, so a run at 14:37 asks for users whose summary time is
            // "14:00:00".
            var intraySummaryTime = LocalTime.FromHoursSinceMidnight(currentDateTime.Hour).ToString("HH:00:00", System.Globalization.CultureInfo.CurrentCulture);

            var user = await getUsersToNotify(intraySummaryTime, isSystemRun(currentDateTime), currentDateTime);

            // Profiles with no email, and one fixed built-in address, are dropped before any
            // permissions are loaded.
            user = user.Where(y => !string.IsNullOrEmpty(y.Email) && y.Email != "admin@localhost.norvetra").ToList();

            if (!user.Any())
            {
                _logger.LogDebug("No users to run Intray Summary for");
                return;
            }

            _logger.LogDebug($"Running IntraySummary for {user.Count} users");

            await RunIntraySummaryNotifications(user, currentDateTime);
        }
        /// <summary>
        /// Without an SMTP host name nothing is sent and the run ends with no log entry.
        /// </summary>
        private bool canSend()
        {
            return !_settingsManager.Cached.NotificationSettings.SmtpHostName.IsNullOrWhitespace();
        }

        /// <summary>
        /// Checks the notification settings to see if SystemWideRun is enabled,
        /// and if the SystemWideRunTime is equal to runTime.
        /// If it is, will return true, otherwise it will return false.
        /// </summary>
        /// <returns><see cref="Boolean"/></returns>
        private bool isSystemRun(DateTimeOffset currentDateTime)
        {
            // A system-wide run needs both a configured day and a configured time equal to the
            // current whole hour. A configured time with minutes, such as 09:30, never matches
            // because runLocalTime always has zero minutes.
            if (!guardIntraySummaryDay(currentDateTime))
            {
                return false;
            }
            _logger.LogDebug("Checking if running for system wide or possibly individual user");
            var systemTime = _settingsManager.Cached.NotificationSettings.IntraySummaryTime;
            var runLocalTime = LocalTime.FromHoursSinceMidnight(currentDateTime.Hour);

            _logger.LogDebug($"Is running for system {(systemTime == runLocalTime)}");

            return systemTime == runLocalTime;
        }

        /// <summary>
        /// Checks the notification settings to see if the current day
        /// is one of the configured intray summary days.
        /// If it is, will return true, otherwise it will return false.
        /// </summary>
        /// <returns><see cref="Boolean"/></returns>
        private bool guardIntraySummaryDay(DateTimeOffset currentDateTime)
        {
            var currentDay = LocalDate.FromDateTime(currentDateTime.DateTime).DayOfWeek;
            _logger.LogDebug($"Guarding for day of week. Current day: {currentDay}");

            var IntraySummaryDays = _settingsManager.Cached.NotificationSettings.IntraySummaryDays;
            // Day names parse case-insensitively, so "monday" and "Monday" both match. Entries
            // that fail to parse become None and are ignored, so a list holding only bad entries
            // turns off system-wide runs.
            var isCurrentDay = IntraySummaryDays
                .Select((string d) => Enum.TryParse(d, true, out IsoDayOfWeek day) ? day : IsoDayOfWeek.None)
                .Where(day => day != IsoDayOfWeek.None)
                .Any(day => day == currentDay);

            _logger.LogDebug($"Scheduled to run for current day: {isCurrentDay}");

            return isCurrentDay;
        }

        /// <summary>
        /// Retrieves users from profile service to send notifications to users
        /// </summary>
        /// <returns>A <see cref="List{T}"/> of profiles</returns>
        private async Task<List<IProfile>> getUsersToNotify(string intraySummaryTime, bool isSystemRun, DateTimeOffset currentDateTime)
        {
            var currentDay = LocalDate.FromDateTime(currentDateTime.DateTime).DayOfWeek;
            // The day is passed as its ISO number in text form; for example, Wednesday becomes
            // "3".
            return await _profileNotificationService.GetIntraySummaryUsers(intraySummaryTime, ((int)currentDay).ToString(), isSystemRun);
        }

        /// <summary>
        /// Runs the notifications for the users passed in
        /// </summary>
        /// <param name="users"><see cref="IEnumerable{T}"/>list of users to send notifications to</param>
        private async Task RunIntraySummaryNotifications(List<IProfile> users, DateTimeOffset runTime)
        {
            var mappedUsers = new List<IUserPermissions>();
            // All users' permissions are loaded before any email is sent.
            foreach (var user in users.Select(MapProfile))
            {
                var userPermissions = await _indexingPermissionCache.GetOrAddPermissions(user, true);
                mappedUsers.Add(userPermissions);
            }

            foreach (var user in mappedUsers)
            {
                using (var scope = _scope.BeginLifetimeScope())
                {
                    using var rm = scope.Resolve<IndexingReadContext>();
                    // A new lifetime scope gives each user their own read context, disposed after
                    // that user's email. The profile is matched back by IdentityId, and First
                    // throws if no profile has that id. Cached permissions are cleared afterwards
                    // only for users flagged IsNotificationPermission.
                    await SendIntraySummaryNotification(rm, user, runTime, users.First(y => y.IdentityId == user.UserId));
                }
                if(user.IsNotificationPermission)
                {
                    await _indexingPermissionCache.ClearPermissionsForUser(user.UserId);
                }
            }
        }

        /// <summary>
        /// Sends the notification
        /// </summary>
        /// <param name="userPermissions"><see cref="IUserPermissions"/></param>
        private async Task SendIntraySummaryNotification(IndexingReadContext rm, IUserPermissions userPermissions, DateTimeOffset runTime, IProfile user)
        {
            var userIntraySummary = new UserIntraySummary(user);

            // Loop through all pages where the user has permissions
            foreach (var page in userPermissions.PagePermissions)
            {
                var currentPage = _pageManagement.GetPage<IIndexingPage>(page.PageId);
                var newPageIntraySummary = new UserIntraySummaryPage(currentPage);

                foreach (var queueType in page.QueueTypePermissions)
                {
                    var currentQueueType = currentPage.QueueTypes.FirstOrDefault(y => y.Id == queueType.QueueTypeId)!;
                    // Grouping by QueueId turns several permissions on the same queue into one
                    // entry, counted once and named after the first permission in the group.
                    foreach (var queue in queueType.QueuePermissions.GroupBy(q => q.QueueId))
                    {
                        // Only items in Enqueued status are counted, with one count query per
                        // queue.
                        long numberOfItems = await rm.Items.LongCountAsync(i => i.QueueId == queue.Key && i.Status == ReadModel.Enums.Status.Enqueued);

                        var newQueueIntraySummary = new UserIntraySummaryQueue(currentQueueType, queue.Key) { TotalItems = numberOfItems, QueueName = (queue.First()).QueueName, QueueId = queue.Key };

                        newPageIntraySummary.Queues.Add(newQueueIntraySummary);
                    }
                }
                // Pages are added even when every queue is empty; the email service drops them
                // when rendering.
                userIntraySummary.Pages.Add(newPageIntraySummary);
            }
            await _IntraySummaryEmailService.SendIntraySummaryEmail(user, userIntraySummary);
        }

        /// <summary>
        /// Builds a principal with email (empty when null), name and identity id claims. The
        /// non-empty authentication type "Basic" makes the identity count as authenticated.
        /// </summary>
        private ClaimsPrincipal MapProfile(IProfile user)
        {
            var claims = new List<Claim>
            {
                new(System.Security.Claims.ClaimTypes.Email, user.Email ?? string.Empty),
                new(System.Security.Claims.ClaimTypes.Name, user.Name),
                new(System.Security.Claims.ClaimTypes.NameIdentifier, user.IdentityId)
      };

            var identity = new ClaimsIdentity(claims, "Basic");

            // Users the admin service reports as admins get the administrator role claim. It is
            // added only once, because the identity's default role claim type is the same
            // ClaimTypes.Role used when adding it.
            if (_adminPermissionService.IsOtherAdmin(new ClaimsPrincipal(identity)))
            {
                if (!identity.HasClaim(c => c.Type == identity.RoleClaimType && c.Value == "http://norvetra.prirator.com.au/security/roles/administrator"))
                {
                    identity.AddClaim(new Claim(System.Security.Claims.ClaimTypes.Role,
                    "http://norvetra.prirator.com.au/security/roles/administrator"));
                }
            }

            var principal = new ClaimsPrincipal(identity);

            return principal;
        }
    }

    /// <summary>
    /// Root of the data handed to the email service: the profile plus one entry per page the user
    /// has permissions on.
    /// </summary>
    public class UserIntraySummary
    {
        public IProfile User { get; set; }

        public List<UserIntraySummaryPage> Pages { get; set; } = [];

        public UserIntraySummary(IProfile user)
        {
            User = user;
        }
    }

    public class UserIntraySummaryPage
    {
        public IIndexingPage Page { get; set; }
        /// <summary>
        /// Recomputed on each read from the current Queues list.
        /// </summary>
        public long ItemCount => Queues.Sum(y => y.TotalItems);
        public List<UserIntraySummaryQueue> Queues { get; set; } = [];

        public UserIntraySummaryPage(IIndexingPage page)
        {
            Page = page;
        }
    }

    /// <summary>
    /// One queue's entry: its type (whose name is shown for queues named "default"), id, name and
    /// enqueued item count.
    /// </summary>
    public class UserIntraySummaryQueue
    {
        public IQueueType QueueType { get; set; }
        public Guid QueueId { get; set; }
        public string QueueName { get; set; }

        public UserIntraySummaryQueue(IQueueType queueType, Guid queueId)
        {
            QueueType = queueType;
            QueueId = queueId;
        }
        public long TotalItems { get; set; }
    }
}
