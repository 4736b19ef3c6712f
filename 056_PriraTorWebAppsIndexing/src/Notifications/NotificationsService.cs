/*
 * Collects indexing items that were added, split, routed or reactivated into an in-memory map
 * keyed by item id, then turns them into HTML emails to the users who may see each queue, and
 * separately sends reminder emails about items left too long in a queue. Event methods only record
 * a payload per item, and Dispatch later loads those items from the read model, groups them by
 * queue and finds the page whose queue types match. Recipients come from getAddressesForQueue,
 * which combines queue permissions, user profile notification settings and page defaults. Messages
 * are built from HTML templates with an inline logo and sent through the SMTP service under a
 * retry policy. SendReminders works from the database alone, not from the pending map, and runs
 * personal reminders before manager reminders.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Util.Filter;
using Serilog;
using Microsoft.EntityFrameworkCore;
using Polly;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Util.Templates;

namespace PriraTor.WebApps.Indexing.Notifications
{
    /// <summary>
    /// Holds a single pending map shared by the event methods and Dispatch, so the map lives as
    /// long as this instance does; each item id carries at most one payload at a time.
    /// </summary>
    public class NotificationsService : INotificationsBulkhead, INotificationIssuer
    {
        /// <summary>
        /// Relative path to the bundled logo, combined with the process current directory when the
        /// default logo is used.
        /// </summary>
        public const string LogoPath = @"wwwroot/content/logo.png";

        /// <summary>
        /// App-relative custom logo path; the leading "~" is resolved through the path resolver
        /// before its existence is checked in resolveLogoPath.
        /// </summary>
        public const string CustomLogoPath = "~/App_Data/Customisation/logo.png";

        /// <summary>
        /// Passed as the notification type for personal reminders; getAddressesForQueue uses it to
        /// skip per-profile settings and it also names the page notifications property read by
        /// reflection.
        /// </summary>
        public const string QueueReminderType = "QueueReminder";

        /// <summary>
        /// Pending notifications, item id to payload; a ConcurrentDictionary because the event
        /// methods and Dispatch can touch it from different threads.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, INotificationPayload> _queued = new ConcurrentDictionary<Guid, INotificationPayload>();
        private readonly Serilog.ILogger _logger = Log.ForContext<NotificationsService>();

        private readonly ILifetimeScope _scope;
        private readonly SettingsModel _settings;
        private readonly IPageManagementService _pageManagement;
        private readonly IPathResolverHelper _resolver;
        private readonly IPermissionsService _permissionService;
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly IAuthenticationService _authorizationService;
        private readonly IProfileService _profileService;
        private readonly IProfileNotificationService _profileNotificationService;
        private readonly ISmtpService _smtpService;
        private readonly IFileSystem _fileSystem;
        private readonly ConfigurationService _configurationService;

        /// <summary>
        /// Stores the injected services; the lifetime scope is used later to resolve a fresh read
        /// context for each dispatch or reminder run.
        /// </summary>
        public NotificationsService(
            ILifetimeScope scope,
            SettingsModel settings,
            IPageManagementService pageManagement,
            IPathResolverHelper resolver,
            IPermissionsService permissionService,
            IEncryptionHelper encryptionHelper,
            IAuthenticationService authorizationService,
            IProfileService profileService,
            ISmtpService smtpService,
            IProfileNotificationService profileNotificationService,
            IFileSystem fileSystem,
            ConfigurationService configurationService)
        {
            this._scope = scope;
            this._settings = settings;
            this._pageManagement = pageManagement;
            this._resolver = resolver;
            this._permissionService = permissionService;
            this._encryptionHelper = encryptionHelper;
            this._authorizationService = authorizationService;
            this._profileService = profileService;
            this._smtpService = smtpService;
            this._profileNotificationService = profileNotificationService;
            _fileSystem = fileSystem;
            this._configurationService = configurationService;
        }

        /// <summary>
        /// Returns null for a null or empty id without querying; otherwise takes the first user
        /// whose id matches, or null when the search finds none.
        /// </summary>
        private UserSummary GetUserSummary(string userId) => string.IsNullOrEmpty(userId)
            ? null
            : this._authorizationService.GetUsers(new UserSearchFilter { Id = userId }).FirstOrDefault();

        /// <summary>
        /// TryAdd leaves any payload already queued for this id in place, so an item that was
        /// routed before being reported as created stays a routed notification.
        /// </summary>
        public void Created(Guid created)
        {
            _logger.Debug($"Adding item {created} to notifications queue.");
            _queued.TryAdd(created, new AddedPayload());
        }

        /// <summary>
        /// Unlike the other event methods this one overwrites: a routed payload replaces any added
        /// or reactivated payload for the same item, and a second routing replaces the first along
        /// with its comments.
        /// </summary>
        public void Routed(Guid itemId, string byUserId, string comments = null)
        {
            _logger.Debug($"Add or update item {itemId} in notifications queue as it has been routed.");
            var payload = new RoutedPayload(byUserId) { Comments = comments };

            // Both the add and update paths store the same new payload instance.
            _queued
                .AddOrUpdate(itemId, payload, (_, __) => payload);
        }

        /// <summary>
        /// TryAdd keeps an existing payload, so a reactivation arriving after a routing for the
        /// same item is dropped and the routed email is sent instead.
        /// </summary>
        public void Reactivated(Guid reactivated, string byUserId)
        {
            _logger.Debug($"Adding item {reactivated} to notifications queue as it has been reactivated.");
            _queued.TryAdd(reactivated, new ReactivatedPayload(byUserId));
        }

        /// <summary>
        /// Removes the pending payload so an item indexed before the next Dispatch produces no
        /// email; removing an id that is not queued does nothing.
        /// </summary>
        public void Indexed(Guid itemId)
        {
            _logger.Debug($"Removing item {itemId} from notifications queue.");
            _queued
                .TryRemove(itemId, out _);
        }

        /// <summary>
        /// Split items are queued as added payloads and therefore appear in the new pending files
        /// email.
        /// </summary>
        public void Split(Guid itemid)
        {
            _logger.Debug($"Adding split item {itemid} to notifications queue.");
            _queued.TryAdd(itemid, new AddedPayload());
        }

        /// <summary>
        /// Sends emails for every pending item that is still enqueued, grouped by queue, and
        /// removes the ids of each queue whose emails were attempted.
        /// </summary>
        public async Task Dispatch()
        {
            // Both flags must be on; when either is off the method returns without clearing, so
            // pending payloads remain for a later dispatch.
            if (!_settings.NotificationSettings.NotificationsEnabled
                || !_settings.NotificationSettings.RiaNotificationsEnabled)
            {
                _logger.Debug("Notifications disabled");
                return;
            }

            // With no SMTP host configured the whole pending map is discarded, so those events
            // never produce an email even after a host is set.
            if (!canSend())
            {
                _logger.Debug("Notification dispatch requested, but not configured to run. Clearing notifications");
                _queued.Clear();
                return;
            }

            _logger.Debug("Notification dispatch requested and is configured to run. Time to party.");

            // A child scope gives this run its own read context, which is disposed together with
            // the scope when the method ends.
            using var scope = _scope.BeginLifetimeScope();
            using var rm = scope.Resolve<IndexingReadContext>();

            // Snapshot of the pending ids taken before the query; ids added while the query runs
            // wait for the next dispatch.
            var queues = _queued.Select(y => y.Key).ToList();

            // Only items whose status is still enqueued are loaded; pending ids that are not found
            // or not enqueued stay in the map, because removal below only covers loaded items.
            var items = await rm.Items
                .Include(i => i.Queue)
                .Include(i => i.File)
                .Where(dto => queues.Any(guid => guid == dto.Id))
                .Where(dto => dto.Status == Status.Enqueued)
                .ToListAsync();

            _logger.Debug($"Found {items.Count} items that need processing.");

            // Groups by the queue navigation property loaded through Include, so each group key is
            // a queue with its id, name and type id.
            var groups = from dto in items
                         group dto by dto.Queue;

            _logger.Debug($"Sorted items into {groups.Count()} groups for processing.");

            // Pages are fetched once per dispatch and reused for every queue group.
            var pages = _pageManagement
                .GetPages()
                .OfType<IIndexingPage>()
                .ToArray();

            // Pairs each group with a zero-based index purely for the progress log line.
            foreach (var batch in groups.Select((group, idx) => new { group, idx }))
            {
                _logger.Debug($"Processing batch {batch.idx + 1} of {groups.Count()} - Queue Id:{batch.group.Key.Id} Queue Name:{batch.group.Key.Name}");

                // The first indexing page that declares the queue's type id owns the queue; its
                // notification flags and templates are used for all three email kinds.
                var page = pages.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == batch.group.Key.TypeId));

                // Skipping here also skips the removal loop below, so this queue's items remain in
                // the pending map and are tried again on the next dispatch.
                if (page == null)
                {
                    _logger.Warning("Could not find page associated with queue. (queue:{queueId}/type: {typeId}). Clearing notifications for this queue, and continuing", batch.group.Key.Id, batch.group.Key.TypeId);
                    continue;
                }

                _logger.Debug("Sending notifications for queue " + batch.group.Key.Name + " on page " + page.Id);

                // The three kinds are sent one after another for the same queue; each helper
                // returns at once when its filtered sequence is empty.
                await addedNotification(page, batch.group.Key, forPayload<AddedPayload>(batch.group));

                await routedNotification(page, batch.group.Key, forPayload<RoutedPayload>(batch.group));

                await reactivatedNotification(page, batch.group.Key, forPayload<ReactivatedPayload>(batch.group));

                // Removal happens after all three senders finish, whether or not individual sends
                // succeeded, since send failures are caught inside the helpers.
                foreach (var item in batch.group)
                {
                    _queued.TryRemove(item.Id, out _);
                }

                _logger.Information("Successfully sent notifications for queue " + batch.group.Key.Name + " on page " + page.Id);
            }
        }

        /// <summary>
        /// Builds a lazy sequence of items in the group whose pending payload is of the requested
        /// type, each paired with that payload cast to the type.
        /// </summary>
        private IEnumerable<Tuple<ItemDto, TPayload>> forPayload<TPayload>(IGrouping<QueueDto, ItemDto> batch)
            where TPayload : INotificationPayload
        {
            // The lookup into the pending map runs each time the sequence is enumerated, so every
            // Any, Count or foreach in the senders reads the map again; items with no payload get
            // null and are filtered out by the type test.
            return batch
                .Select(i => new Tuple<ItemDto, INotificationPayload>(i, _queued.TryGetValue(i.Id, out var p) ? p : null))
                .Where(b => b.Item2 is TPayload)
                .Select((tuple, i) => new Tuple<ItemDto, TPayload>(tuple.Item1, (TPayload)tuple.Item2));
        }

        /// <summary>
        /// Sends one email per recipient listing all added items for the queue, with the count in
        /// the subject and template.
        /// </summary>
        private async Task<bool> addedNotification(
            IIndexingPage page,
            QueueDto queue,
            IEnumerable<Tuple<ItemDto, AddedPayload>> items)
        {
            // Returns before resolving the logo or recipients so queues without added items cost
            // no lookups.
            if (!items.Any()) return true;

            var logoFile = resolveLogoPath();

            _logger.Verbose("Message template: {path}", @"RIA-NewPendingFiles.html");
            _logger.Verbose("Logo: {path}", logoFile.FullName);

            // Can be null when the page no longer lists the queue's type; the subject then shows
            // an empty type name.
            var queueType = page.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);

            // "Added" selects both the profile settings with that notification type and the page
            // property of that name.
            var toAddresses = await getAddressesForQueue(page, queueType, queue, "Added");

            if (!toAddresses.Any())
            {
                _logger.Debug("No users to notify");
                return true;
            }

            // Each address is handled independently: an invalid address or a failed send is logged
            // and the loop moves on.
            foreach (var address in toAddresses)
            {
                _logger.Debug("Notifying {address} for page {pageId}", address, page.Id);

                _logger.Debug("Items to notify: {items}", items.Select(i => new { i.Item1.Id, i.Item1.File?.Name }));

                // Blank addresses can come from profiles whose email is whitespace, which the
                // empty check in getAddressesForQueue does not catch.
                if (address.IsNullOrWhitespace())
                {
                    _logger.Debug("Email address is empty");
                    continue;
                }

                // One fixed placeholder address is never mailed.
                if (address == "admin@localhost.norvetra") continue;

                MailMessage message;

                // MailAddress throws FormatException for a malformed address, which is caught so
                // one bad address does not stop the others.
                try
                {
                    message = new MailMessage(
                        _settings.NotificationSettings.GetMailAddress(),
                        new MailAddress(address ?? string.Empty))
                    {
                        Subject = $"Queue: {page.Name} - {queueType?.Name} contains {items.Count()} new items"
                    };
                }
                catch (FormatException)
                {
                    _logger.Warning("Address {email} is invalid. Notification not sent");
                    continue;
                }

                // The cid reference must match the ContentId of the linked logo resource added
                // below, otherwise the image will not render inline.
                var siteLogo = @"<img alt=""NORVETRALogo"" src=""cid:LogoImage"" id=""NORVETRALogo"" width=""327"" style=""width: 100 %; max-width: 327px;""> ";

                var emailUrl = _settings.NotificationSettings.EmailUrl;

                var pageLink = $"{emailUrl}app/indexing/queues/{queue.Id}/list";

                // A single item links straight to that item, carrying the queue id as a query
                // parameter; more than one item links to the queue list.
                if (items.Count() == 1)
                {
                    var mailBaseUrl = _settings.NotificationSettings.EmailUrl;
                    pageLink = $"{mailBaseUrl}app/indexing/items/{items.First().Item1.Id}?itemQueueId={queue.Id}";
                }

                // Template placeholders are filled from this context: global settings values, the
                // file count, the logo tag, the link and the site URL.
                var context = new FilterContextBuilderFactory()
                    .Default()
                        .AddGlobalPlaceholders(_settings)
                        .AddMember("numberOfFiles", items.Count())
                        .AddMember("siteLogo", siteLogo)
                        .AddMember("pageLink", pageLink)
                        .AddSiteUrl(_settings.NotificationSettings.EmailUrl)
                    .Build();

                // Template lookup prefers a page-specific custom file, then a shared custom file,
                // then the default; see getTemplate.
                var messageBody = await loadAndParseTemplate(context, @"RIA-NewPendingFiles.html", page.Id);

                // A new logo stream is opened for every message because each LinkedResource owns
                // its stream.
                var inline = new LinkedResource(logoFile.OpenRead())
                {
                    ContentId = "LogoImage",
                    ContentType = { MediaType = "image/png" }
                };

                messageBody.LinkedResources.Add(inline);

                message.AlternateViews.Add(messageBody);

                _logger.Verbose("Message successfully built");

                // Catches whatever escapes the retry policy, including the last SmtpException
                // after retries run out and any non-SMTP error, so the next address is still
                // tried.
                try
                {
                    // RetryAsync(3) allows the first attempt plus up to three retries, only for
                    // SmtpException; the retry callback receives attempt numbers 1 to 3.
                    await Policy
                        .Handle<SmtpException>()
                        .RetryAsync(3, (exception, i, ctx) =>
                        {
                            _logger.Debug(
                                exception,
                                "Message failed to send to {address}. Attempt {attempt}",
                                address, i);
                        })
                        .ExecuteAsync(async () =>
                        {
                            return await _smtpService.SendEmail(message, $"RIA Added Notification");
                        });
                }
                catch (Exception e)
                {
                    _logger.Warning(e, "Failed to send mail message to {address}", address);
                }
            }

            return false;
        }

        /// <summary>
        /// Renders the named template with the placeholder context into memory and wraps the result
        /// as an HTML alternate view.
        /// </summary>
        private async Task<AlternateView> loadAndParseTemplate(
            IFilterContext context,
            string templateName,
            string pageId)
        {
            await using var fs = getTemplate(templateName, pageId);
            await using var ms = new MemoryStream();

            await TemplateParser.Render(
                input: fs,
                context: context,
                output: ms);

            // The render leaves the memory stream at its end; rewinding is needed or
            // ReadToEndAsync would return an empty string.
            ms.Position = 0;
            using var sr = new StreamReader(ms);

            var str = await sr.ReadToEndAsync();

            // The whole rendered body is held as a string and tagged text/html so mail clients
            // render it as HTML.
            return AlternateView.CreateAlternateViewFromString(str, new System.Net.Mime.ContentType("text/html"));
        }

        /// <summary>
        /// Opens the first template found in this order: Custom/{pageId}/{name}, Custom/{name}, the
        /// Azure-mode default under the current directory, then the default through the file system
        /// abstraction.
        /// </summary>
        private Stream getTemplate(string templateName, string pageId)
        {
            var root = @"~/App_Data/Templates/Notifications";
            var pageSpecificPath = Path.Combine(root, "Custom", pageId, templateName);

            // For example pageId "p1" and "RIA-Route.html" is first looked up under the
            // Notifications root as Custom/p1/RIA-Route.html.
            if (_fileSystem.File.Exists(pageSpecificPath))
            {
                return _fileSystem.FileInfo.FromFileName(pageSpecificPath).OpenRead();
            }

            // Shared customisation for all pages, used only when no page-specific file exists.
            var file = Path.Combine(root, "Custom", templateName);
            if (_fileSystem.File.Exists(file))
            {
                return _fileSystem.FileInfo.FromFileName(file).OpenRead();
            }

            // In Azure mode the app-relative default is mapped under the current directory and
            // read directly from disk.
            var defaultPath = Path.Combine(root, templateName);
            if (checkAzureTemplate(defaultPath, out var fs))
            {
                return fs;
            }

            // Last resort; no existence check is made here, so a missing default template surfaces
            // as an exception from OpenRead.
            return _fileSystem.FileInfo.FromFileName(defaultPath).OpenRead();
        }

        /// <summary>
        /// Sends one email per routed item per recipient, so three routed items and two recipients
        /// give six messages, each naming its own file, source user and comments.
        /// </summary>
        private async Task<bool> routedNotification(
            IIndexingPage page,
            QueueDto queue,
            IEnumerable<Tuple<ItemDto, RoutedPayload>> items)
        {
            if (!items.Any()) return true;

            var logoFile = resolveLogoPath();

            _logger.Verbose("Message template: {path}", @"RIA-Route.html");
            _logger.Verbose("Logo: {path}", logoFile.FullName);

            var queueType = page.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);
            var toAddresses = await getAddressesForQueue(page, queueType, queue, "Routed");

            if (!toAddresses.Any())
            {
                _logger.Debug("No users to notify");
                return true;
            }

            // Recipients are resolved once before the loop; the item loop is outside so each
            // routed item produces a separate message to every address.
            foreach (var item in items)
            {
                foreach (var address in toAddresses)
                {
                    _logger.Verbose("Notifying {address} for page {pageId}", address, page.Id);

                    _logger.Verbose("Items to notify: {items}", items.Select(i => new { i.Item1.Id, i.Item1.File?.Name }));

                    if (address.IsNullOrWhitespace())
                    {
                        _logger.Debug("Email address is empty");
                        continue;
                    }

                    if (address == "admin@localhost.norvetra") continue;

                    MailMessage message;

                    try
                    {
                        message = new MailMessage(
                            _settings.NotificationSettings.GetMailAddress(),
                            new MailAddress(address ?? string.Empty))
                        {
                            Subject = "Item routed to Queue: " + page.Name + " - " + queueType?.Name,
                        };
                    }
                    catch (FormatException)
                    {
                        _logger.Warning("Address {email} is invalid. Notification not sent");
                        continue;
                    }

                    var siteLogo = @"<img alt=""NORVETRALogo"" src=""cid:LogoImage"" id=""NORVETRALogo"" width=""327"" style=""width: 100 %; max-width: 327px;""> ";

                    var pageLink = $"{_settings.NotificationSettings.EmailUrl}app/indexing/queues/{queue.Id}/list";

                    // The count and link cover the whole routed set, so with several items every
                    // per-item email still links to the queue list rather than to its own item.
                    if (items.Count() == 1)
                    {
                        var mailBaseUrl = _settings.NotificationSettings.EmailUrl;
                        pageLink = $"{mailBaseUrl}app/indexing/items/{items.First().Item1.Id}?itemQueueId={queue.Id}";
                    }

                    // Starts with the raw value stored in the payload and swaps in the display
                    // name only when a user with that id is found.
                    var sourceUser = item.Item2.SourceUser;

                    var userSummary = GetUserSummary(item.Item2.SourceUser);

                    if (userSummary != null)
                    {
                        sourceUser = userSummary.DisplayName;
                    }

                    // Values placed inside the HTML body are HTML-encoded so names or comments
                    // containing markup characters render as text.
                    var context = new FilterContextBuilderFactory()
                        .Default()
                            .AddGlobalPlaceholders(_settings)
                            .AddMember("numberOfFiles", items.Count())
                            .AddMember("siteLogo", siteLogo)
                            .AddMember("pageLink", pageLink)
                            .AddMember("sourceUser", WebUtility.HtmlEncode(sourceUser))
                            .AddMember("comments", WebUtility.HtmlEncode(item.Item2.Comments))
                            .AddMember("pendingFileName", WebUtility.HtmlEncode(item.Item1.File.Name))
                            .AddSiteUrl(_settings.NotificationSettings.EmailUrl)
                        .Build();

                    var messageBody = await loadAndParseTemplate(context, @"RIA-Route.html", page.Id);

                    var inline = new LinkedResource(logoFile.OpenRead())
                    {
                        ContentId = "LogoImage",
                        ContentType = { MediaType = "image/png" }
                    };

                    messageBody.LinkedResources.Add(inline);

                    message.AlternateViews.Add(messageBody);

                    _logger.Verbose("Message successfully built");

                    try
                    {
                        await Policy
                            .Handle<SmtpException>()
                            .RetryAsync(3, (exception, i, ctx) =>
                            {
                                _logger.Debug(exception, "Message failed to send to {address}. Attempt {attempt}", address, i);
                            })
                            .ExecuteAsync(async () =>
                            {
                                return await _smtpService.SendEmail(message, $"RIA Routed Notification");
                            });
                    }
                    catch (Exception e)
                    {
                        _logger.Warning(e, "Failed to send mail message to {address}", address);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same per-item, per-recipient sending as the routed email, using the reactivated template
        /// and without comments.
        /// </summary>
        private async Task<bool> reactivatedNotification(IIndexingPage page,
            QueueDto queue,
            IEnumerable<Tuple<ItemDto, ReactivatedPayload>> items)
        {
            if (!items.Any()) return true;

            var logoFile = resolveLogoPath();

            _logger.Verbose("Message template: {path}", @"RIA-Reactivated.html");
            _logger.Verbose("Logo: {path}", logoFile.FullName);

            var queueType = page.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);
            var toAddresses = await getAddressesForQueue(page, queueType, queue, "Reactivated");

            if (!toAddresses.Any())
            {
                _logger.Debug("No users to notify");
                return true;
            }

            // Every reactivated item gets its own email to each recipient, with the file name of
            // that item in the body.
            foreach (var item in items)
            {
                foreach (var address in toAddresses)
                {
                    _logger.Verbose("Notifying {address} for page {pageId}", address, page.Id);

                    _logger.Verbose("Items to notify: {items}", items.Select(i => new { i.Item1.Id, i.Item1.File?.Name }));

                    if (address.IsNullOrWhitespace())
                    {
                        _logger.Debug("Email address is empty");
                        continue;
                    }

                    if (address == "admin@localhost.norvetra") continue;

                    MailMessage message;

                    try
                    {
                        message = new MailMessage(
                            _settings.NotificationSettings.GetMailAddress(),
                            new MailAddress(address ?? string.Empty))
                        {
                            Subject = "Item reactivated to Queue: " + page.Name + " - " + queueType?.Name,
                        };
                    }
                    catch (FormatException)
                    {
                        _logger.Warning("Address {email} is invalid. Notification not sent");
                        continue;
                    }

                    var siteLogo = @"<img alt=""NORVETRALogo"" src=""cid:LogoImage"" id=""NORVETRALogo"" width=""327"" style=""width: 100 %; max-width: 327px;""> ";

                    var pageLink = $"{_settings.NotificationSettings.EmailUrl}app/indexing/queues/{queue.Id}/list";

                    if (items.Count() == 1)
                    {
                        var mailBaseUrl = _settings.NotificationSettings.EmailUrl;
                        pageLink = $"{mailBaseUrl}app/indexing/items/{items.First().Item1.Id}?itemQueueId={queue.Id}";
                    }

                    // Falls back to the stored source user value when no matching user summary
                    // exists.
                    var sourceUser = item.Item2.SourceUser;

                    var userSummary = GetUserSummary(item.Item2.SourceUser);

                    if (userSummary != null)
                    {
                        sourceUser = userSummary.DisplayName;
                    }

                    // Unlike the routed email there is no comments member, since the reactivated
                    // payload is not read for comments here.
                    var context = new FilterContextBuilderFactory()
                        .Default()
                            .AddGlobalPlaceholders(_settings)
                            .AddMember("numberOfFiles", items.Count())
                            .AddMember("siteLogo", siteLogo)
                            .AddMember("pageLink", pageLink)
                            .AddMember("sourceUser", WebUtility.HtmlEncode(sourceUser))
                            .AddMember("pendingFileName", WebUtility.HtmlEncode(item.Item1.File.Name))
                            .AddSiteUrl(_settings.NotificationSettings.EmailUrl)
                        .Build();

                    var messageBody = await loadAndParseTemplate(context, @"RIA-Reactivated.html", page.Id);

                    var inline = new LinkedResource(logoFile.OpenRead())
                    {
                        ContentId = "LogoImage",
                        ContentType = { MediaType = "image/png" }
                    };

                    messageBody.LinkedResources.Add(inline);

                    message.AlternateViews.Add(messageBody);

                    _logger.Verbose("Message successfully built");

                    try
                    {
                        await Policy
                            .Handle<SmtpException>()
                            .RetryAsync(3, (exception, i, ctx) =>
                            {
                                _logger.Debug(exception, "Message failed to send to {address}. Attempt {attempt}", address, i);
                            })
                            .ExecuteAsync(async () =>
                            {
                                return await _smtpService.SendEmail(message, $"RIA Reactivated Notification");
                            });
                    }
                    catch (Exception e)
                    {
                        _logger.Warning(e, "Failed to send mail message to {address}", address);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses the custom logo when it exists on disk, otherwise the default logo relative to
        /// the current directory.
        /// </summary>
        private IFileInfo resolveLogoPath()
        {
            // CustomLogoPath is a non-empty constant, so this branch is always taken and the
            // existence check always runs.
            if (!CustomLogoPath.IsNullOrWhitespace())
            {
                _logger.Verbose("Custom logo path: {path}", CustomLogoPath);

                // Existence is checked on the path the resolver produces, while the returned file
                // info is built from the constant path through the file system abstraction.
                if (File.Exists(_resolver.Resolve(CustomLogoPath)))
                {
                    var fileInfo = _fileSystem.FileInfo.FromFileName(CustomLogoPath);
                    _logger.Verbose("Custom logo resolved. Path: {path}", fileInfo.FullName);
                    return fileInfo;
                }

                _logger.Warning("Custom logo not found. Reverting to default");
            }

            _logger.Verbose("Default logo path: {path}", LogoPath);
            // Environment.CurrentDirectory anchors the relative default path, so the result
            // depends on the directory the process was started in.
            var defaultFileInfo = _fileSystem.FileInfo.FromFileName(Path.Combine(Environment.CurrentDirectory, LogoPath));
            _logger.Verbose("Default logo resolved. Path: {path}", LogoPath);

            return defaultFileInfo;
        }

        /// <summary>
        /// Sending is considered possible whenever an SMTP host name is configured; no other mail
        /// setting is checked.
        /// </summary>
        private bool canSend()
        {
            return !_settings.NotificationSettings.SmtpHostName.IsNullOrWhitespace();
        }

        /// <summary>
        /// Returns the email addresses to notify for a queue and notification type, first gathering
        /// candidate profiles from the queue kind and then filtering them by profile or page
        /// settings.
        /// </summary>
        private async Task<List<string>> getAddressesForQueue(
            IIndexingPage page,
            IQueueType queueType,
            QueueDto queue,
            string notificationType)
        {
            _logger.Debug("Getting users for queue type {typeId} - {typeName}", queueType.Id, queueType.Name);

            var Addresses = new List<string>();
            var Profiles = new List<IProfile>();

            // Personal and shared queue types are handled; any other type, including a null queue
            // type, yields no profiles and an empty list.
            switch (queueType)
            {
                case PersonalQueueType _:
                    {
                        _logger.Debug("Personal queue. Getting user");
                        // For a personal queue the queue name is treated as the owner's email
                        // address.
                        var user = await _profileService.GetSummaryFromEmail(queue.Name);

                        if (user != null)
                        {
                            Profiles.Add(user);
                        }
                        // if the user has deleted the queue or has been deleted, add them with just email address
                        else
                        {
                            // A queue owner without a profile is still notified through a
                            // temporary profile carrying only the email, which has no notification
                            // settings and so falls back to the page configuration.
                            Profiles.Add(new TemporaryProfile(new UserSummary { Email = queue.Name }));
                        }

                        break;
                    }
                case SharedQueueType _:
                    {
                        _logger.Debug("Shared queue. Getting all users with access");
                        var indexingResource = IndexingResource.ForQueue(queue.Id);

                        // Everyone authorised to view the queue resource is a candidate recipient.
                        var users = _permissionService.Authorized(indexingResource, "http://webapps.prirator.com/authorization/operations/indexing/queue#view");

                        _logger.Debug($"Found {users.Count()} users that have access to the queue");
                        var records = users
                            .Where(u => !string.IsNullOrEmpty(u.Email))
                            .Select(u => u.Email)
                            .ToList();
                        _logger.Debug($"Found {records.Count()} users with emails that have access to the queue");

                        var profiles = await _profileService.GetSummaryFromEmail(records);

                        _logger.Debug($"Found {profiles.Count()} profiles that match user emails");

                        // Users whose email matches no profile, compared case-insensitively, are
                        // wrapped as temporary profiles so they still receive page-default
                        // notifications; users with no email also land here and are skipped later.
                        var UserSummaries = users
                            .Where(user => !profiles.Any(profile => string.Equals(profile.Email, user.Email, StringComparison.InvariantCultureIgnoreCase)))
                            .Select(y => new TemporaryProfile(y));

                        _logger.Debug($"Found {profiles.Count()} external profiles");
                        Profiles.AddRange(profiles.Concat(UserSummaries));
                        break;
                    }
                // Unknown queue types stop here before the page configuration is read.
                default:
                    _logger.Warning("Not a known queue type. {typeId}", queueType.GetType().FullName);
                    return Addresses;
            }

            // The notification type string names a property on the page's notifications object;
            // for example "Routed" reads a property called Routed, and a missing property or a
            // non-boolean null value leaves the page default as null, treated as disabled.
            var prop = page.Notifications.GetType().GetProperty(notificationType);
            bool? pageNotifications = (bool?)prop?.GetValue(page.Notifications);

            _logger.Debug($"Found {Profiles.Count} profiles to check notification settings for");
            _logger.Debug("NotificationType is " + notificationType);
            foreach (var item in Profiles)
            {
                _logger.Debug($"Checking profile {Profiles.IndexOf(item) + 1}/{Profiles.Count} with id {item.Id} and email {item.Email}");
                // Profiles without an email cannot be mailed and are skipped before any settings
                // are checked.
                if (string.IsNullOrEmpty(item.Email))
                {
                    _logger.Information($"Profile email for {item.Id} is null or empty, skipping");
                    continue;
                }
                // Reminders bypass both profile settings and the page flag, so every candidate
                // with an email is included.
                if (notificationType == QueueReminderType)
                {
                    _logger.Debug("Queue reminder doesn't have user customisable settings, going to notify user.");
                    Addresses.Add(item.Email);
                    continue;
                }
                // A profile with no settings collection, such as a temporary profile, uses the
                // page flag for this notification type.
                if (item?.Notifications == null)
                {
                    _logger.Debug("Profile has null notifications, falling back to page configuration");
                    if (pageNotifications.GetValueOrDefault())
                    {
                        _logger.Debug("Page configuration has notifications of this type enabled, going to notify user.");
                        Addresses.Add(item.Email);
                    }
                    else
                    {
                        _logger.Debug("Page configuration has notifications of this type disabled, ignoring notification.");
                    }
                    continue;
                }
                IProfileNotification notification;

                // Settings are matched from most to least specific: this page and this type, this
                // page and any type, any page and this type, then any page and any type; the first
                // match alone decides.
                notification = item.Notifications
                    .FirstOrDefault(n => n.PageId == page.Id && n.NotificationType == notificationType);
                if (notification != null)
                {
                    _logger.Debug("Found specific notification settings for page " + page.Id + " and notification type " + notificationType);
                    await ValidateNotification(notification, item, Addresses);
                    continue;
                }

                // A null notification type on a profile setting means it applies to every
                // notification type for the page.
                notification = item.Notifications
                .FirstOrDefault(n => n.PageId == page.Id && n.NotificationType == null);
                if (notification != null)
                {
                    _logger.Debug("Found generic notification settings for page " + page.Id);
                    await ValidateNotification(notification, item, Addresses);
                    continue;
                }

                // A null page id means the setting applies on every page, used when nothing
                // page-specific exists.
                notification = item.Notifications
                .FirstOrDefault(n => n.PageId == null && n.NotificationType == notificationType);
                if (notification != null)
                {
                    _logger.Debug("Found generic notification settings for notification type " + notificationType);
                    await ValidateNotification(notification, item, Addresses);
                    continue;
                }

                // The broadest setting, covering all pages and all notification types.
                notification = item.Notifications
                .FirstOrDefault(n => n.PageId == null && n.NotificationType == null);
                if (notification != null)
                {
                    _logger.Debug("Found notification settings for all pages");
                    await ValidateNotification(notification, item, Addresses);
                    continue;
                }

                // Profiles that have settings but none matching this page or type use the page
                // flag, the same as profiles with no settings.
                _logger.Debug("User appears to not have any notification settings, falling back to page configuration.");
                if (pageNotifications.GetValueOrDefault())
                {
                    _logger.Debug("Page configuration has notifications of this type enabled, going to notify user.");
                    Addresses.Add(item.Email);
                }
                else
                {
                    _logger.Debug("Page configuration has notifications of this type disabled, ignoring notification.");
                }
            }

            return Addresses;
        }
        /// <summary>
        /// Adds the profile's email when its chosen setting allows a send and records the send
        /// time, so frequency limits apply to the next dispatch.
        /// </summary>
        private async Task ValidateNotification(IProfileNotification notification, IProfile profile, List<string> Addresses)
        {
            _logger.Debug("Validating if notification can be sent according to user defined notification settings.");
            if (CanSendNotification(notification))
            {
                _logger.Debug("Validation passed, going to notify user.");
                Addresses.Add(profile.Email);
                // Last-notified is stored when the address is selected, before any email is
                // actually sent.
                await _profileNotificationService.UpdateLastNotified(profile, notification.Id);
            }
            else
            {
                _logger.Debug("Validation failed, ignoring notification.");
            }
        }

        /// <summary>
        /// A setting allows sending only when enabled; with a frequency and a previous send time it
        /// also requires that frequency, in seconds, to have passed.
        /// </summary>
        private bool CanSendNotification(IProfileNotification profileNotification)
        {
            if (profileNotification.Enabled)
            {
                if (profileNotification.NotificationFrequency != null)
                {
                    if (profileNotification.LastNotified != null)
                    {
                        // For example last notified at 10:00 with a frequency of 3600 allows
                        // sending only after 11:00; with no frequency or no previous send the
                        // method returns true.
                        return (profileNotification.LastNotified.Value.Add(TimeSpan.FromSeconds(profileNotification.NotificationFrequency.Value)) < DateTimeOffset.Now);
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends reminders for items that have sat enqueued longer than the page's configured
        /// number of days, to queue users and to configured manager addresses.
        /// </summary>
        public async Task SendReminders()
        {
            if (!_settings.NotificationSettings.RemindersEnabled)
            {
                _logger.Debug("Reminders disabled");
                return;
            }

            if (!canSend())
            {
                _logger.Information("Reminders requested, but not configured to run");
                return;
            }

            _logger.Information("Time to check for reminders that need sending");

            // One scope and read context is shared by both reminder passes and disposed once both
            // finish.
            using (var scope = _scope.BeginLifetimeScope())
            using (var rm = scope.Resolve<IndexingReadContext>())
            {
                // Personal reminders run first; an exception while sending for a queue is caught
                // inside each pass, so manager reminders still run.
                await sendPersonalReminders(rm);
                await sendManagerReminders(rm);
            }
        }

        /// <summary>
        /// Walks every queue, skips queues without an enabled page, and sends one reminder per
        /// queue listing its overdue items to the queue's users.
        /// </summary>
        private async Task sendPersonalReminders(IndexingReadContext rm)
        {
            _logger.Debug("Attempting to process personal reminders");
            var queues = await rm.Queues.ToListAsync();
            foreach (var queue in queues)
            {
                _logger.Debug($"Attempting to process queue {queue.Name} with id {queue.Id}");

                var page = getPageForQueue(queue);
                if (page == null)
                {
                    _logger.Debug($"Page for queue {queue.Id} has been deleted so skipping.");
                    continue;
                }
                if (!page.Enabled)
                {
                    _logger.Debug("Page " + page.Id + " is disabled so skip sending reminders");
                    continue;
                }

                // The reminder is enabled when the page's reminder days setting is non-zero, and
                // that same value is the age threshold.
                var personalReminderContext = getNotificationsForUser(queue, page);

                if (personalReminderContext.Enabled)
                {
                    // With a threshold of 3 days, run on the 10th at noon, items added before noon
                    // on the 7th count as overdue.
                    var calculatedDateOffset = DateTimeOffset.Now - TimeSpan.FromDays(personalReminderContext.OlderThan);
                    // Queries only this queue's items from the database rather than loading the
                    // whole navigation collection, with files included for the name list.
                    var items = await rm.Entry(queue)
                        .Collection(dto => dto.Items)
                        .Query()
                        .Include(dto => dto.File)
                        .Where(dto => dto.Status == Status.Enqueued)
                        .Where(dto => dto.Added < calculatedDateOffset)
                        .ToListAsync();

                    _logger.Debug($"Found {items.Count} items that fall within reminder time window.");

                    if (items.Any())
                    {
                        // A failure for one queue is logged and the loop continues with the
                        // remaining queues.
                        try
                        {
                            await sendPersonalReminder(page, queue, items, personalReminderContext);
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e, "An error occurred while sending personal reminders");
                        }
                    }
                }
            }
            _logger.Debug("Finished processing personal reminders");
        }

        /// <summary>
        /// Same walk as the personal pass, but uses the manager days setting and sends to the
        /// page's manager addresses instead of queue users.
        /// </summary>
        private async Task sendManagerReminders(IndexingReadContext rm)
        {
            _logger.Debug("Attempting to process manager reminders");
            var queues = await rm.Queues.ToListAsync();
            foreach (var queue in queues)
            {
                _logger.Debug($"Attempting to process queue {queue.Name} with id {queue.Id}");

                var page = getPageForQueue(queue);
                if (page == null)
                {
                    _logger.Debug($"Page for queue {queue.Id} has been deleted so skipping.");
                    continue;
                }
                if (!page.Enabled)
                {
                    _logger.Debug("Page " + page.Id + " is disabled so skip sending reminders.");
                    continue;
                }

                // Enabled only when the page's manager days setting is non-zero; that value is
                // also the age threshold.
                var managerReminderContext = getNotificationsForManager(queue, page);

                if (managerReminderContext.Enabled)
                {
                    var calculatedDateOffset = DateTimeOffset.Now - TimeSpan.FromDays(managerReminderContext.OlderThan);
                    var items = await rm.Entry(queue)
                        .Collection(dto => dto.Items)
                        .Query()
                        .Include(dto => dto.File)
                        .Where(dto => dto.Status == Status.Enqueued)
                        .Where(dto => dto.Added < calculatedDateOffset)
                        .ToListAsync();

                    _logger.Debug($"Found {items.Count} items that fall within reminder time window.");

                    if (items.Any())
                    {
                        try
                        {
                            await sendManagerReminder(page, queue, items, managerReminderContext);
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e, "An error occurred while sending manager reminders");
                        }
                    }
                }
            }
            _logger.Debug("Finished processing manager reminders");
        }

        /// <summary>
        /// Reads reminder days from the RIA page settings whose id matches the page; a missing page
        /// setting or zero days gives a disabled context.
        /// </summary>
        private NotificationContext getNotificationsForUser(QueueDto queue, IIndexingPage page)
        {
            _logger.Debug("Getting user notifications context for page " + page.Id);
            var settings = _settings.AppPages.OfType<RIAPage>().FirstOrDefault(p => p.Id == page.Id);
            // Enabled and OlderThan come from the same value, so an enabled context always has a
            // non-zero threshold.
            return new NotificationContext
            {
                Enabled = (settings?.ReminderNotificationDays ?? 0) != 0,
                OlderThan = settings?.ReminderNotificationDays ?? 0
            };
        }

        /// <summary>
        /// Same as the user context but from the manager days setting, so the two reminder kinds
        /// can use different thresholds.
        /// </summary>
        private NotificationContext getNotificationsForManager(QueueDto queue, IIndexingPage page)
        {
            _logger.Debug("Getting manager notifications context for page " + page.Id);
            var settings = _settings.AppPages.OfType<RIAPage>().FirstOrDefault(p => p.Id == page.Id);
            return new NotificationContext
            {
                Enabled = (settings?.ManagerNotificationDays ?? 0) != 0,
                OlderThan = settings?.ManagerNotificationDays ?? 0
            };
        }

        /// <summary>
        /// Builds one reminder body for the queue and sends it to every user address found for the
        /// queue with the reminder type.
        /// </summary>
        private async Task sendPersonalReminder(IIndexingPage page, QueueDto queue, IEnumerable<ItemDto> items, NotificationContext context)
        {
            if (page == null)
            {
                _logger.Error("Page for queue {queueId} could not be found", queue.Id);
                return;
            }

            _logger.Debug($"Attempting to send personal reminders for queue {queue.Name} on page {page.Id} containing {items.Count()} items.");

            var queueType = page.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);
            // The reminder type makes every candidate with an email a recipient, regardless of
            // profile or page notification flags.
            var addressees = await getAddressesForQueue(page, queueType, queue, QueueReminderType);
            // The message body is built once, and the same alternate view instance is added to
            // every recipient's message.
            var built = await buildPersonalMessage(queue, items, page, context);

            foreach (var address in addressees)
            {
                // Empty addresses and the fixed placeholder address are skipped; the MailAddress
                // constructor is not guarded here, so a malformed address throws out of the
                // method.
                if (address == "admin@localhost.norvetra" || string.IsNullOrEmpty(address)) continue;

                _logger.Debug("Queuing personal reminder email notification for {0}", address);

                var message = new MailMessage(_settings.NotificationSettings.GetMailAddress(),
                    new MailAddress(address))
                {
                    Subject = built.subject
                };

                // Each message shares the view and its logo stream built once above.
                message.AlternateViews.Add(built.alternateView);

                try
                {
                    await Policy
                        .Handle<SmtpException>()
                        .RetryAsync(3, (exception, i, ctx) =>
                        {
                            _logger.Debug(exception, "Message failed to send to {address}. Attempt {attempt}",
                                address, i);
                        })
                        .ExecuteAsync(async () =>
                        {
                            return await _smtpService.SendEmail(message, $"RIA Reminder Notification");
                        });
                }
                catch (Exception e)
                {
                    _logger.Warning(e, "Failed to send mail message to {address}", address);
                }
            }
        }

        /// <summary>
        /// Sends the overdue-items reminder to the semicolon-separated manager addresses configured
        /// for the queue's page.
        /// </summary>
        private async Task sendManagerReminder(IIndexingPage page, QueueDto queue, IEnumerable<ItemDto> items, NotificationContext context)
        {
            if (page == null)
            {
                _logger.Error("Page for queue {queueId} could not be found", queue.Id);
                return;
            }

            _logger.Debug($"Attempting to send manager reminders for queue {queue.Name} on page {page.Id} containing {items.Count()} items.");

            var queueType = page.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);
            // Returns null when no RIA page setting lists this queue type or when that setting has
            // no manager address.
            var addressees = getManagerAddresses(queue, queueType);

            // Returns before building the body so nothing is rendered when no manager is
            // configured.
            if (addressees == null)
            {
                _logger.Error("No manager addresses found for page");
                return;
            }

            var built = await buildManagerMessage(queue, items, page, context);
            foreach (var address in addressees)
            {
                if (address == "admin@localhost.norvetra" || string.IsNullOrEmpty(address)) continue;

                _logger.Debug("Queuing manager email notification for {0}", address);

                var message = new MailMessage(_settings.NotificationSettings.GetMailAddress(),
                    new MailAddress(address))
                {
                    Subject = built.subject
                };

                message.AlternateViews.Add(built.alternateView);

                try
                {
                    await Policy
                        .Handle<SmtpException>()
                        .RetryAsync(3, (exception, i, ctx) =>
                        {
                            _logger.Debug(exception, "Message failed to send to {address}. Attempt {attempt}",
                                address, i);
                        })
                        .ExecuteAsync(async () =>
                        {
                            return await _smtpService.SendEmail(message, $"RIA Manager Reminder Notification");
                        });
                }
                catch (Exception e)
                {
                    _logger.Warning(e, "Failed to send mail message to {address}", address);
                }
            }
        }

        /// <summary>
        /// Finds the first RIA page setting whose queues include the queue type id and splits its
        /// manager address setting on semicolons.
        /// </summary>
        private string[] getManagerAddresses(QueueDto queue, IQueueType queueType)
        {
            // Uses queueType.Id directly, so the queue type must have been resolved from the page
            // before this is called.
            var uiSettings = (from q in _settings.AppPages.OfType<RIAPage>()
                              where q.Queues.Any(t => t.Id == queueType.Id)
                              select q).FirstOrDefault();

            // For example "x;y;" splits into "x", "y" and an empty entry, which the send loop
            // skips.
            var managerAddress = uiSettings?.ManagerNotificationAddress?.Split(';');
            return managerAddress;
        }

        /// <summary>
        /// Returns the first indexing page declaring the queue's type id, or null when no page
        /// does.
        /// </summary>
        private IIndexingPage getPageForQueue(QueueDto queue)
        {
            return _pageManagement
                .GetPages()
                .OfType<IIndexingPage>()
                .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queue.TypeId));
        }

        /// <summary>
        /// Produces the subject and HTML body for a manager reminder, listing each overdue file
        /// name as its own paragraph.
        /// </summary>
        private async Task<(AlternateView alternateView, string subject)> buildManagerMessage(
            QueueDto queue,
            IEnumerable<ItemDto> items,
            IIndexingPage page,
            NotificationContext context)
        {
            const string LogoImage = "LogoImage";
            var logoFile = resolveLogoPath();

            var queueName = queue.Name;
            // Shared queues are named by their queue type's name; other queues keep the queue's
            // own name, which for personal queues is the owner's email.
            if (page.QueueTypes.FirstOrDefault(q => q.Id == queue.TypeId) is SharedQueueType sharedQueue)
            {
                queueName = sharedQueue.Name;
            }

            // With page "P", queue "Q", 4 items and 5 days the subject reads "Queue P - Q contains
            // 4 items older than 5 days".
            var subject = $"Queue {page?.Name} - {queueName} contains {items.Count()} items older than {context.OlderThan} days";

            var itemsBuilder = new StringBuilder();
            // File names are HTML-encoded because the list is inserted as raw HTML into the
            // template.
            foreach (var item in items)
            {
                var name = WebUtility.HtmlEncode(item.File.Name);
                itemsBuilder.AppendLine($"<p class=\"pendingFileList\">{name}</p>");
            }

            var siteLogo = @"<img alt=""NORVETRALogo"" src=""cid:LogoImage"" id=""NORVETRALogo"" width=""327"" style=""width: 100 %; max-width: 327px;""> ";

            var emailUrl = _settings.NotificationSettings.EmailUrl;

            var pageLink = $"{emailUrl}app/indexing/queues/{queue.Id}/list";

            // A single overdue item links to the item itself, here without the queue id parameter
            // used in dispatch emails.
            if (items.Count() == 1)
            {
                var mailBaseUrl = _settings.NotificationSettings.EmailUrl;
                pageLink = $"{mailBaseUrl}app/indexing/items/{items.First().Id}";
            }

            // The queue name is passed under the emailAddress placeholder, and the age threshold
            // under numberOfDays.
            var context2 = new FilterContextBuilderFactory()
                .Default()
                    .AddGlobalPlaceholders(_settings)
                    .AddMember("numberOfFiles", items.Count())
                    .AddMember("siteLogo", siteLogo)
                    .AddMember("pageLink", pageLink)
                    .AddMember("pendingFileList", itemsBuilder.ToString())
                    .AddMember("emailAddress", queueName)
                    .AddMember("numberOfDays", context.OlderThan)
                    .AddSiteUrl(_settings.NotificationSettings.EmailUrl)
                .Build();

            var messageBody = await loadAndParseTemplate(context2, @"RIA-Reminder.html", page.Id);

            var inline = new LinkedResource(logoFile.OpenRead())
            {
                ContentId = LogoImage,
                ContentType = { MediaType = "image/png" }
            };

            messageBody.LinkedResources.Add(inline);

            return (messageBody, subject);
        }

        /// <summary>
        /// Builds the personal reminder the same way as the manager one, with the same template,
        /// subject format and placeholders.
        /// </summary>
        private async Task<(AlternateView alternateView, string subject)> buildPersonalMessage(
            QueueDto queue,
            IEnumerable<ItemDto> items,
            IIndexingPage page,
            NotificationContext context)
        {
            const string LogoImage = "LogoImage";
            var logoFile = resolveLogoPath();

            var queueName = queue.Name;
            if (page.QueueTypes.FirstOrDefault(q => q.Id == queue.TypeId) is SharedQueueType sharedQueue)
            {
                queueName = sharedQueue.Name;
            }

            var subject = $"Queue {page?.Name} - {queueName} contains {items.Count()} items older than {context.OlderThan} days";


            var itemsBuilder = new StringBuilder();
            foreach (var item in items)
            {
                var name = WebUtility.HtmlEncode(item.File.Name);
                itemsBuilder.AppendLine($"<p class=\"pendingFileList\">{name}</p>");
            }

            var siteLogo = @"<img alt=""NORVETRALogo"" src=""cid:LogoImage"" id=""NORVETRALogo"" width=""327"" style=""width: 100 %; max-width: 327px;""> ";

            var instanceUrl = _settings.NotificationSettings.EmailUrl;

            var pageLink = $"{instanceUrl}app/indexing/queues/{queue.Id}/list";

            // The single-item link again omits the queue id parameter.
            if (items.Count() == 1)
            {
                var mailBaseUrl = _settings.NotificationSettings.EmailUrl;
                pageLink = $"{mailBaseUrl}app/indexing/items/{items.First().Id}";
            }

            var context2 = new FilterContextBuilderFactory()
                .Default()
                    .AddGlobalPlaceholders(_settings)
                    .AddMember("numberOfFiles", items.Count())
                    .AddMember("siteLogo", siteLogo)
                    .AddMember("pageLink", pageLink)
                    .AddMember("pendingFileList", itemsBuilder.ToString())
                    .AddMember("emailAddress", queueName)
                    .AddMember("numberOfDays", context.OlderThan)
                .AddSiteUrl(instanceUrl)
                .Build();

            var messageBody = await loadAndParseTemplate(context2, @"RIA-Reminder.html", page.Id);

            var inline = new LinkedResource(logoFile.OpenRead())
            {
                ContentId = LogoImage,
                ContentType = { MediaType = "image/png" }
            };

            messageBody.LinkedResources.Add(inline);

            return (messageBody, subject);
        }


        /// <summary>
        /// Picks the custom logo when the file system abstraction reports it exists, checking the
        /// path without resolving "~", otherwise the default logo under the current directory.
        /// </summary>
        private IFileInfo getLogo()
        {
            if (!_fileSystem.File.Exists(CustomLogoPath))
            {
                return _fileSystem.FileInfo.FromFileName(Path.Combine(Environment.CurrentDirectory, LogoPath));
            }

            return _fileSystem.FileInfo.FromFileName(CustomLogoPath);
        }

        /// <summary>
        /// Only in Azure mode: maps the template path to the current directory and opens it
        /// straight from disk when present, returning false and a null stream otherwise.
        /// </summary>
        private bool checkAzureTemplate(string path, out Stream fileStream)
        {
            fileStream = null;
            if (!_configurationService.IsAzureMode)
            {
                return false;
            }

            // "~/App_Data/x.html" loses the tilde and then the slash, becoming "App_Data/x.html"
            // combined with the current directory.
            if (path.StartsWith("~"))
            {
                path = Path.Combine(Environment.CurrentDirectory, path.TrimStart('~').TrimStart('/'));
            }

            // A missing file here returns false, so getTemplate falls back to opening the default
            // through the file system abstraction.
            if (!File.Exists(path))
            {
                return false;
            }

            fileStream = File.OpenRead(path);
            return true;
        }
    }
}
