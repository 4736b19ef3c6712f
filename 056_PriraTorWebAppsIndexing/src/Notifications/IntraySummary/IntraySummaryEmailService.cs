/*
 * Builds and sends one HTML intray summary email per user by rendering three nested templates.
 * Each queue with items becomes a block from the queue template, a page's queue blocks are wrapped
 * by the page template, and all page blocks go into the summary template. Templates are looked up
 * first in a Custom folder, then, in Azure mode, on the real disk under the current directory, and
 * last in the default folder. The finished HTML becomes an HTML alternate view with the logo
 * embedded as a linked resource, and sending is retried on SMTP failures. Users with nothing
 * enqueued get no email.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Templates;
using Polly;
using Polly.Retry;
using Serilog;
using ILogger = Serilog.ILogger;
using MailMessage = System.Net.Mail.MailMessage;
using Path = System.IO.Path;
using Environment = System.Environment;
using System.IO.Abstractions;


namespace PriraTor.WebApps.Indexing.Notifications.IntraySummary
{
    public class IntraySummaryEmailService : IIntraySummaryEmailService
    {
        /// <summary>
        /// Relative to the process's current directory; resolveLogoPath combines the two.
        /// </summary>
        public const string LogoPath = "wwwroot/content/logo.png";
        /// <summary>
        /// Checked first; its tilde form goes through the path resolver before the existence check.
        /// </summary>
        public const string CustomLogoPath = "~/App_Data/Customisation/logo.png";

        private readonly ILogger _logger = Log.ForContext<IntraySummaryEmailService>();

        private readonly ISmtpService _smtpService;
        private readonly SettingsModel _settings;
        private readonly IPathResolverHelper _resolver;
        private readonly IFileSystem _fileSystem;
        private readonly ConfigurationService _configurationService;

        /// <summary>
        /// Outer template; it receives the combined page HTML, the logo markup and the intray link.
        /// </summary>
        private const string intraySummaryTemplate = "IntraySummary-Template.html";
        private const string pageTemplate = "IntraySummary-Page.html";
        private const string queueTemplate = "IntraySummary-Queue.html";

        public IntraySummaryEmailService(
            ISmtpService smtpService,
            SettingsModel settings,
            IPathResolverHelper resolver,
            IFileSystem fileSystem,
            ConfigurationService configurationService)
        {
            _smtpService = smtpService;
            _settings = settings;
            _resolver = resolver;
            _fileSystem = fileSystem;
            _configurationService = configurationService;
        }


        /// <summary>
        /// Queues with zero items are left out, and a page whose queues are all empty adds nothing.
        /// So a user with no enqueued items anywhere is logged and skipped before any address is
        /// built or mail is sent. Each inner HTML string is passed to the next template out as a
        /// member, so rendering runs queue, then page, then summary.
        /// </summary>
        public async Task SendIntraySummaryEmail(IProfile user, UserIntraySummary IntraySummaryInfo)
        {
            var pageTableHtml = "";
            foreach (UserIntraySummaryPage page in IntraySummaryInfo.Pages)
            {
                var queueTableHtml = "";
                foreach (UserIntraySummaryQueue queue in page.Queues)
                {
                    if (queue.TotalItems > 0)
                    {
                        var queueContext = buildQueueFilter(user, queue, page.Page);
                        var singleQueueHTML = await loadEmailTemplate(queueTemplate, queueContext);
                        queueTableHtml += singleQueueHTML;
                    }
                }
                if (queueTableHtml.Length > 0)
                {
                    var pageContext = buildPageFilter(user, page, queueTableHtml);
                    var singlePageHTML = await loadEmailTemplate(pageTemplate, pageContext);
                    pageTableHtml += singlePageHTML;
                }
            }
            if (pageTableHtml.Length == 0)
            {
                _logger.Information("Intray is empty for {email}. Skipping notification", user.Email);
                return;
            }

            var IntraySummaryContext = buildIntraySummaryFilter(user, IntraySummaryInfo, pageTableHtml);
            var formattedHTML = await loadEmailTemplate(intraySummaryTemplate, IntraySummaryContext);
            await SendEmail(user, IntraySummaryInfo, formattedHTML);
        }

        private async Task SendEmail(IProfile User, UserIntraySummary IntraySummaryInfo, string emailHtml)
        {
            MailMessage message;
            try
            {
                // If building the addresses throws FormatException, only this user is skipped,
                // with a warning, and the rest of the run goes on.
                message = new MailMessage(_settings.NotificationSettings.GetMailAddress(),
                                                       new MailAddress(User.Email)) { Subject = "PriraTor WebApps Intray" };
            }
            catch (System.FormatException)
            {
                _logger.Warning("Address {email} is invalid. Notification not sent", User.Email);
                return;
            }

            var view = AlternateView.CreateAlternateViewFromString(emailHtml, new ContentType("text/html"));
            // ContentId must stay "LogoImage" because the summary template's logo markup points at
            // cid:LogoImage. The logo stream opened here is handed to the linked resource.
            var Logo = new LinkedResource(resolveLogoPath().OpenRead()) { ContentId = "LogoImage", ContentType = { MediaType = "image/png" } };
            view.LinkedResources.Add(Logo);
            message.AlternateViews.Add(view);
            _logger.Verbose("Message successfully built");

            try
            {
                // Only SmtpException is retried, up to three more times after the first attempt,
                // and each retry number is logged starting at 1. Any exception left after that, or
                // of another type, is caught below and logged as a warning, so the caller never
                // sees a send failure.
                await Policy.Handle<SmtpException>()
                    .RetryAsync(3, (exception, i, context) => _logger.Debug(exception, "Message failed to send to {address}. Attempt {attempt}", User.Email, i))
                    .ExecuteAsync(async () => await _smtpService.SendEmail(message, "RIA Intray"));
            }
            catch (Exception ex)
            {
                _logger.Warning(ex, "Failed to send mail message to {address}", User.Email);
            }
        }

        private IFilterContext buildQueueFilter(IProfile user, UserIntraySummaryQueue queue, IIndexingPage page)
        {
            var builder = new FilterContextBuilderFactory().Default();
            builder.AddGlobalPlaceholders(_settings);
            builder.AddUser(user);
            builder.AddSiteUrl(_settings.NotificationSettings.EmailUrl);
            builder.AddPage(page);
            builder.AddMember("pageLink", getPageLink(queue.QueueId));
            builder.AddMember("queueId", queue.QueueId);
            // A queue named exactly "default" shows its queue type's name instead, provided a type
            // was found; any other queue keeps its own name.
            if (queue.QueueName == "default" && queue.QueueType != null)
            {
                builder.AddMember("queueName", queue.QueueType.Name);
            }
            else
            {
                builder.AddMember("queueName", queue.QueueName);
            }
            builder.AddMember("totalItems", queue.TotalItems);
            return builder.Build();
        }

        private IFilterContext buildPageFilter(IProfile user, UserIntraySummaryPage IntraySummaryPage, string queueTableHtml)
        {
            var builder = new FilterContextBuilderFactory().Default();
            builder.AddGlobalPlaceholders(_settings);
            builder.AddUser(user);
            builder.AddSiteUrl(_settings.NotificationSettings.EmailUrl);
            // ItemCount sums TotalItems over all the page's queues, so the zero-item queues left
            // out of the HTML add nothing to it.
            builder.AddMember("itemCount", IntraySummaryPage.ItemCount);
            builder.AddMember("queueTable", queueTableHtml);
            builder.AddPage(IntraySummaryPage.Page);
            return builder.Build();
        }

        private IFilterContext buildIntraySummaryFilter(IProfile user, UserIntraySummary IntraySummary, string IntraySummaryTableHtml)
        {
            var builder = new FilterContextBuilderFactory().Default();
            builder.AddGlobalPlaceholders(_settings);
            builder.AddUser(user);
            // The cid reference ties this image to the linked resource that SendEmail attaches.
            var logoHtml = "<img alt=\"NORVETRALogo\" src=\"cid:LogoImage\" id=\"NORVETRALogo\" width=\"327\" style=\"width: 100 %; max-width: 327px;\"> ";
            builder.AddMember("siteLogo", logoHtml);
            builder.AddSiteUrl(_settings.NotificationSettings.EmailUrl);
            builder.AddMember("riaIntrayTable", IntraySummaryTableHtml);
            builder.AddMember("intrayLink", getIntrayLink());
            return builder.Build();
        }

        private string getIntrayLink()
        {
            // EmailUrl is prefixed with no separator added, so the result has a slash before
            // "intray" only if EmailUrl ends with one.
            return $"{_settings.NotificationSettings.EmailUrl}intray";
        }

        private string getPageLink(Guid queueId)
        {
            return $"{_settings.NotificationSettings.EmailUrl}app/indexing/queues/{queueId}/list";
        }

        /// <summary>
        /// Loads the email template
        /// </summary>
        /// <returns>HTML from the template</returns>
        private async Task<string> loadEmailTemplate(string templateName, IFilterContext context)
        {
            // The stream from getTemplate is disposed when this method ends, whichever lookup
            // branch produced it.
            await using var fs = getTemplate(templateName);
            await using var ms = new MemoryStream();
            await TemplateParser.Render(fs, context, ms);

            // Writing leaves the position at the end of the rendered data; without the rewind the
            // reader would return an empty string.
            ms.Position = 0;
            using var sr = new StreamReader(ms);
            return await sr.ReadToEndAsync();
        }

        /// <summary>
        /// Resolves the absolute path for the custom logo if it exists, otherwise resolves the absolute default path
        /// </summary>
        /// <returns>A <see cref="IFileInfo"/> representing the path to the logo to use</returns>
        private IFileInfo resolveLogoPath()
        {
            // CustomLogoPath is a non-empty constant, so this branch is always entered; the
            // default logo is used only when the resolved custom file is missing.
            if (!CustomLogoPath.IsNullOrWhitespace())
            {
                _logger.Verbose("Custom logo path: {path}", CustomLogoPath);
                if (File.Exists(_resolver.Resolve(CustomLogoPath)))
                {
                    var customLogo = _fileSystem.FileInfo.FromFileName(CustomLogoPath);
                    _logger.Verbose("Custom logo resolved. Path: {path}", customLogo.FullName);
                    return customLogo;
                }

                _logger.Warning("Custom logo not found. Reverting to default");
            }

            _logger.Verbose("Default logo path: {path}", LogoPath);
            // The default logo is found relative to the current directory, not through the path
            // resolver.
            var defaultLogo = _fileSystem.FileInfo.FromFileName(Path.Combine(Environment.CurrentDirectory, LogoPath));
            _logger.Verbose("Default logo resolved. Path: {path}", LogoPath);
            return defaultLogo;
        }

        /// <summary>
        /// Lookup order is a same-named file in the Custom subfolder via the injected file system,
        /// then the Azure-mode check on the real disk, then the default folder via the injected
        /// file system. The caller owns the returned stream.
        /// </summary>
        private Stream getTemplate(string templateName)
        {
            var templateBasePath = "~/App_Data/Templates/IntraySummary";           
            var customTemplate = Path.Combine(templateBasePath, "Custom", templateName);

            if (_fileSystem.File.Exists(customTemplate))
            {
                return _fileSystem.FileInfo.FromFileName(customTemplate).OpenRead();
            }

            var path = Path.Combine(templateBasePath, templateName);
            if (checkAzureTemplate(path, out var azureTemplate))
            {
                return azureTemplate!;
            }

            return _fileSystem.FileInfo.FromFileName(path).OpenRead();
        }

        /// <summary>
        /// Returns false with a null stream when not in Azure mode or when the file is absent; on
        /// true the opened stream belongs to the caller.
        /// </summary>
        private bool checkAzureTemplate(string path, out Stream? fileStream)
        {
            fileStream = null;

            if (!_configurationService.IsAzureMode)
                return false;

            // The tilde and then any leading slash are stripped and the rest is anchored at the
            // current directory, so ~/App_Data/Templates/IntraySummary/X becomes the current
            // directory joined with App_Data/Templates/IntraySummary/X.
            if (path.StartsWith("~")) // Remove 'Tilda'
                path = Path.Combine(Environment.CurrentDirectory, path.TrimStart('~').TrimStart('/'));

            if (!System.IO.File.Exists(path)) 
                return false;

            fileStream = System.IO.File.OpenRead(path);
            return true;
        }
    }
}
