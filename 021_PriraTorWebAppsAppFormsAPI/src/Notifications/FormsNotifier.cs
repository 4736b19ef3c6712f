/*
 * Sends HTML notification emails to a form's contact when the form is dispatched, rejected or
 * needs email verification; a reminder request only logs. Each public entry point polls for the
 * form through the mediator, resolves its page, and builds a message whose body is an HTML
 * template run through a filter. That filter fills in values such as the form URL, saved token,
 * page name, logo markup and stored metadata. The template is chosen link first, then page, then
 * root. The subject comes from the rendered template's title element, and the logo is embedded as
 * a linked resource that the body references by content id.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Notifier;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Forms.Sessions.Queries;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.WebApps.App.Forms.API.Notifications
{
    internal class FormsNotifier : IFormsNotifier
    {
        private readonly IEmailSender _emailSender;
        private readonly IMediator _mediator;
        private readonly IFileSystem _filesystem;
        /// <summary>
        /// Read through Cached.NotificationSettings on every use, for the sender address and the
        /// site URL that form links are built from.
        /// </summary>
        private readonly SettingsManager _settings;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly ILogger<FormsNotifier> _logger;
        private readonly IFormStorageRepository _formStorage;

        /// <summary>
        /// Default logo, used only when CustomLogoPath does not exist in the injected file system.
        /// </summary>
        public const string LogoPath = "~/wwwroot/content/logo.png";
        public const string CustomLogoPath = "~/App_Data/Customisation/logo.png";

        public FormsNotifier(IMediator mediator, IEmailSender emailSender, IFileSystem filesystem, SettingsManager settings, IPageLocator<IFormsPage> pageLocator, IFormStorageRepository formStorage)
        {
            _mediator = mediator;
            _emailSender = emailSender;
            _filesystem = filesystem;
            _settings = settings;
            _pageLocator = pageLocator;
            _formStorage = formStorage;
            // No logger is taken from the constructor, so every log call in this class goes to the
            // null logger and produces no output.
            _logger = NullLogger<FormsNotifier>.Instance;
        }

        /// <summary>
        /// Sends the dispatch email to the form's contact; a missing contact or a blank email
        /// address ends the call quietly, with nothing sent and no exception.
        /// </summary>
        public async Task Dispatch(Guid formId, CancellationToken cancellationToken)
        {
            _logger.LogInformation("Requested dispatch notification for form {formId}", formId);

            var form = await getForm(formId, cancellationToken);
            var page = getPage(form.Form.PageId);

            var contact = form.Form.Contact;
            if (contact == null || contact.Email.IsNullOrWhitespace())
            {
                _logger.LogDebug("Form {formId} has no contact information associated. Not sending dispatch notification", formId);
                return;
            }

            var address = contact.Email;
            var message = await createDispatchMessage(page, formId, address, cancellationToken);
            await _emailSender.Send(message, cancellationToken);

            _logger.LogInformation("Successfully sent dispatch notification to contact {email}.", address);
        }

        /// <summary>
        /// Same flow as Dispatch, but the body comes from the rejection template and includes the
        /// rejection comments stored on the form.
        /// </summary>
        public async Task Rejected(Guid formId, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Requested rejection notification for form {formId}", formId);

            var form = await getForm(formId, cancellationToken);
            var page = getPage(form.Form.PageId);

            var contact = form.Form.Contact;
            if (contact == null || contact.Email.IsNullOrWhitespace())
            {
                _logger.LogDebug("Form {formId} has no contact information associated. Not sending dispatch notification", formId);
                return;
            }

            var address = contact.Email;
            var message = await createRejectionMessage(page, formId, address, cancellationToken);
            await _emailSender.Send(message, cancellationToken);

            _logger.LogInformation("Successfully sent rejection notification to contact {email}.", contact);
        }

        /// <summary>
        /// Only logs the request and completes at once; no reminder email is built or sent.
        /// </summary>
        public Task Remind(Guid formId, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Requested reminder notification for form {formId}", formId);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Re-sends FormQuery every 100 ms while the result's Form is null, for at most 30 seconds.
        /// This gives a form that has just been saved time to become visible before its page is
        /// looked up.
        /// </summary>
        private async Task<FormQueryResult> getForm(Guid formId, CancellationToken cancellationToken)
        {
            var form = await PollyHelpers.PollWithTimeout(
                token => _mediator.Send(new FormQuery(formId), cancellationToken),
                dto => dto.Form == null,
                TimeSpan.FromSeconds(30),
                i => TimeSpan.FromMilliseconds(100),
                cancellationToken);
            return form;
        }
        
        /// <summary>
        /// The token is fetched before the sender address is checked, so an unset SmtpFromAdddress
        /// throws after that query but before any template is read.
        /// </summary>
        private async Task<MailMessage> createDispatchMessage(IFormsPage page, Guid formId, string toAddress, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);


            string token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

            MailMessage mail = new MailMessage(getFromAddress(), toAddress);
            var mailBody = await getDispatchBody(page, token, toAddress, formId, cancellationToken);
            // Encoding.Default is the platform's default encoding; the logo is attached to this
            // same view so that the body's cid reference resolves inline.
            var av = AlternateView.CreateAlternateViewFromString(mailBody, Encoding.Default, "text/html");
            addLogo(av);

            mail.Subject = extractSubject(mailBody);
            mail.AlternateViews.Add(av);

            return mail;
        }

        private async Task<MailMessage> createRejectionMessage(IFormsPage page, Guid formId, string toAddress, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);


            string token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

            MailMessage mail = new MailMessage(getFromAddress(), toAddress);
            var mailBody = await getRejectionBody(page, token, toAddress, formId, cancellationToken);
            var av = AlternateView.CreateAlternateViewFromString(mailBody, Encoding.Default, "text/html");
            addLogo(av);

            mail.Subject = extractSubject(mailBody);
            mail.AlternateViews.Add(av);

            return mail;
        }

        /// <summary>
        /// Called with the form's PageId; the result drives template lookup, the page name and the
        /// form URL.
        /// </summary>
        private IFormsPage getPage(string formId)
        {
            var page = _pageLocator.GetPage(formId);
            return page;
        }

        /// <summary>
        /// ContentId "LogoImage" must stay in step with the cid:LogoImage source written by
        /// buildSiteLogo, or the image will not show inline.
        /// </summary>
        private void addLogo(AlternateView mailMessage)
        {
            var logo = new LinkedResource(getLogo())
            {
                ContentId = "LogoImage",
                ContentType = {MediaType = "image/png"}
            };
            mailMessage.LinkedResources.Add(logo);
        }

        /// <summary>
        /// Prefers the custom logo when present; the returned full path is what LinkedResource
        /// opens to read the image.
        /// </summary>
        private string getLogo()
        {
            if (!_filesystem.File.Exists(CustomLogoPath))
            {
                return _filesystem.FileInfo.FromFileName(LogoPath).FullName;
            }

            return _filesystem.FileInfo.FromFileName(CustomLogoPath).FullName;
        }

        /// <summary>
        /// A lazy, case-sensitive match; because '.' stops at a newline, a title split across lines
        /// is not found. For example, "&lt;title&gt;Form received&lt;/title&gt;" gives the subject
        /// "Form received". When no title matches, group 1's value is an empty string, so the
        /// subject is empty.
        /// </summary>
        private string extractSubject(string body)
        {
            var matches = Regex.Match(body, "<title>(.*?)</title>");
            if (matches.Groups.Count == 0)
            {
                return "";
            }

            return matches.Groups[1].Value;
        }

        /// <summary>
        /// Builds the filter context first, then reads the whole template into memory and processes
        /// it; the filter's result is cast to string for the message body.
        /// </summary>
        private async Task<string> getDispatchBody(IFormsPage page, string savedToken, string toAddress, Guid savedId, CancellationToken cancellationToken)
        {
            var filter = await buildDispatchFilter(page, savedToken, toAddress, cancellationToken, savedId);
            using Stream fs = openDispatchTemplate(page);
            using var streamReader = new StreamReader(fs);
            var dispatchContents = await streamReader.ReadToEndAsync();
            var results = await filter.Process(dispatchContents);
            return (string) results;
        }

        private async Task<string> getRejectionBody(IFormsPage page, string savedToken, string toAddress, Guid savedId, CancellationToken cancellationToken)
        {
            var filter = await buildRejectionFilter(page, savedToken, toAddress, cancellationToken, savedId);

            using Stream fs = openRejectTemplate(page);
            using var streamReader = new StreamReader(fs);
            var dispatchContents = await streamReader.ReadToEndAsync();
            var results = await filter.Process(dispatchContents);
            return (string)results;
        }

        /// <summary>
        /// Uses the same members as the dispatch filter, plus "comments" taken from the form's
        /// rejection. Because of the extra lookup, a rejection issues one more FormQuery than a
        /// dispatch.
        /// </summary>
        private async Task<FilterHelper> buildRejectionFilter(IFormsPage page, string savedToken, string toAddress,
            CancellationToken cancellationToken, Guid formId)
        {
            var contextBuilder = new FilterContextBuilderFactory().Default();

            contextBuilder.AddMember(new FilterPrimitive<string>("formUrl", getUrl(page.Id, formId)));
            contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
            contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
            contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));

            contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));
            contextBuilder.AddMetadata(await getMetadata(formId, page.Id, cancellationToken));
            contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);

            var rejectionComments = await getRejectionComments(formId, cancellationToken);
            contextBuilder.AddMember(new FilterPrimitive<string>("comments", rejectionComments));

            var filter = new FilterHelper(contextBuilder.Build());
            return filter;
        }

        /// <summary>
        /// A single query with no polling; it returns null when the form or its rejection is
        /// absent, and that null is passed to the filter as the comments value.
        /// </summary>
        private async Task<string> getRejectionComments(Guid formId, CancellationToken cancellationToken)
        {
            var form = await _mediator.Send(new FormQuery(formId), cancellationToken);
            return form.Form?.Rejection?.Comments;
        }

        private async Task<FilterHelper> buildDispatchFilter(IFormsPage page, string savedToken, string toAddress,
            CancellationToken cancellationToken, Guid formId)
        {
            var contextBuilder = new FilterContextBuilderFactory().Default();

            contextBuilder.AddMember(new FilterPrimitive<string>("formUrl", getUrl(page.Id, formId)));
            contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
            contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
            contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));

            contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));
            contextBuilder.AddMetadata(await getMetadata(formId, page.Id, cancellationToken));
            contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);

            var filter = new FilterHelper(contextBuilder.Build());
            return filter;
        }

        /// <summary>
        /// Falls back to an empty collection when storage returns no form, so templates still
        /// render without metadata.
        /// </summary>
        private async Task<IMetadataCollection> getMetadata(Guid formId, string pageId, CancellationToken cancellationToken)
        {
            var form = await _formStorage.GetForm(formId, pageId, cancellationToken);
            return form?.Metadata ?? MetadataCollection.Empty;
        }

        /// <summary>
        /// Looks up the saved session for the page and token; a missing session raises
        /// InvalidOperationException rather than returning an empty id.
        /// </summary>
        private async Task<Guid> openSession(IFormsPage page, string savedToken, CancellationToken cancellationToken)
        {
            var saveSessionId = await _mediator.Send(new GetSavedSession(page.Id, savedToken), cancellationToken);

            if (!saveSessionId.HasValue)
            {
                throw new InvalidOperationException();
            }

            return saveSessionId.Value;
        }

        /// <summary>
        /// Fixed markup inserted as "siteLogo"; its src points at the linked resource added by
        /// addLogo.
        /// </summary>
        private static string buildSiteLogo()
        {
            var rawResult = $@"<img alt=""NORVETRALogo"" src=""cid:LogoImage"" id=""NORVETRALogo"" width=""327"" style=""width: 100 %; max-width: 327px;"">";
            return rawResult;
        }

        /// <summary>
        /// Looks for DFA-Dispatch.html in three places, from most to least specific. With base page
        /// "p1" and link "l2", it tries Forms/p1/l2/DFA-Dispatch.html, then
        /// Forms/p1/DFA-Dispatch.html, then Forms/DFA-Dispatch.html. The link-specific path applies
        /// only to linked pages.
        /// </summary>
        private Stream openDispatchTemplate(IFormsPage page)
        {
            _logger.LogDebug("Loading form template");

            var path = "~/App_Data/Templates/Forms";

            if (page is ILinkedFormsPage linkedPage)
            {
                var linkSpecificTemplate = _filesystem.FileInfo.FromFileName(
                    _filesystem.Path.Combine(path, linkedPage.GetBasePage().Id, linkedPage.Id, "DFA-Dispatch.html"));

                if (linkSpecificTemplate.Exists)
                {
                    _logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id, linkedPage.Id);
                    return linkSpecificTemplate.OpenRead();
                }
            }

            // Uses the base page's id, so a linked page without its own template shares its base
            // page's template.
            var templateFile = _filesystem.FileInfo.FromFileName(
                _filesystem.Path.Combine(path, page.GetBasePage().Id, "DFA-Dispatch.html"));

            if (templateFile.Exists)
            {
                _logger.LogDebug("Found template for page {pageId}", page.Id);
                return templateFile.OpenRead();
            }


            // Use root template.
            _logger.LogDebug("Using root template");
            // The root template is opened without an existence check, so its absence surfaces as
            // an exception from OpenRead; the caller disposes the returned stream.
            return _filesystem.File.OpenRead(
                _filesystem.Path.Combine(path, "DFA-Dispatch.html")
            );
        }

        /// <summary>
        /// Same three-step lookup as openDispatchTemplate, but for DFA-Rejection.html.
        /// </summary>
        private Stream openRejectTemplate(IFormsPage page)
        {
            _logger.LogDebug("Loading form template");

            var path = "~/App_Data/Templates/Forms";

            if (page is ILinkedFormsPage linkedPage)
            {
                var linkSpecificTemplate = _filesystem.FileInfo.FromFileName(
                    _filesystem.Path.Combine(path, linkedPage.GetBasePage().Id, linkedPage.Id, "DFA-Rejection.html"));

                if (linkSpecificTemplate.Exists)
                {
                    _logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id, linkedPage.Id);
                    return linkSpecificTemplate.OpenRead();
                }
            }

            var templateFile = _filesystem.FileInfo.FromFileName(
                _filesystem.Path.Combine(path, page.GetBasePage().Id, "DFA-Rejection.html"));

            if (templateFile.Exists)
            {
                _logger.LogDebug("Found template for page {pageId}", page.Id);
                return templateFile.OpenRead();
            }


            // Use root template.
            _logger.LogDebug("Using root template");
            return _filesystem.File.OpenRead(
                _filesystem.Path.Combine(path, "DFA-Rejection.html")
            );
        }

        /// <summary>
        /// Gives "{EmailUrl}/forms/{pageId}?id={formId}"; a trailing slash on EmailUrl yields a
        /// double slash, since no trimming is done.
        /// </summary>
        private string getUrl(string pageId, Guid formId)
        {
            return $"{_settings.Cached.NotificationSettings.EmailUrl}/forms/{pageId}?id={formId}";
        }

        /// <summary>
        /// Checked each time a message is built; a null or empty setting throws before the template
        /// is read or the body is processed.
        /// </summary>
        private string getFromAddress()
        {
            if (string.IsNullOrEmpty(_settings.Cached.NotificationSettings.SmtpFromAdddress))
                throw new Exception("SmtpFromAdddress is null");

            return _settings.Cached.NotificationSettings.SmtpFromAdddress;
        }

        /// <summary>
        /// Unlike Dispatch and Rejected, there is no contact check here: the email goes to the
        /// address passed in. The form is fetched only to find its page.
        /// </summary>
        public async Task Verify(Guid formId, string email, string verificationUrl, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Requested verification notification for form {formId}", formId);
            var form = await getForm(formId, cancellationToken);
            var page = getPage(form.Form.PageId);

            var message = await createVerifyMessage(page, formId, email, verificationUrl, cancellationToken);
            await _emailSender.Send(message, cancellationToken);

            _logger.LogInformation("Successfully sent verification notification to contact {email}.", email);
        }

        /// <summary>
        /// Cancellation reaches the token query but not body rendering, because getVerifyBody takes
        /// no token.
        /// </summary>
        private async Task<MailMessage> createVerifyMessage(IFormsPage page, Guid formId, string toAddress, string verifyUrl, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);

            string token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

            MailMessage mail = new MailMessage(getFromAddress(), toAddress);
            var mailBody = await getVerifyBody(page, token, toAddress, verifyUrl, formId);
            var av = AlternateView.CreateAlternateViewFromString(mailBody, Encoding.Default, "text/html");
            addLogo(av);

            mail.Subject = extractSubject(mailBody);
            mail.AlternateViews.Add(av);

            return mail;
        }

        private async Task<string> getVerifyBody(IFormsPage page, string savedToken, string toAddress, string verifyUrl, Guid savedId)
        {
            var filter = await buildVerifyFilter(page, savedToken, toAddress, verifyUrl, savedId);
            using Stream fs = openVerifyTemplate(page);
            using var streamReader = new StreamReader(fs);
            var dispatchContents = await streamReader.ReadToEndAsync();
            var results = await filter.Process(dispatchContents);
            return (string)results;
        }

        /// <summary>
        /// Runs synchronously and is wrapped in a completed task. It adds "formVerifyUrl", but no
        /// metadata and no comments, so verification templates cannot use stored form metadata.
        /// </summary>
        private Task<FilterHelper> buildVerifyFilter(IFormsPage page, string savedToken, string toAddress,
            string verifyUrl, Guid formId)
        {
            var contextBuilder = new FilterContextBuilderFactory().Default();

            contextBuilder.AddMember(new FilterPrimitive<string>("formVerifyUrl", verifyUrl));
            contextBuilder.AddMember(new FilterPrimitive<string>("formUrl", getUrl(page.Id, formId)));
            contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
            contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
            contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));

            contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));
            contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);

            var filter = new FilterHelper(contextBuilder.Build());
            return Task.FromResult(filter);
        }

        /// <summary>
        /// Same three-step lookup as openDispatchTemplate, but for DFA-Verification.html.
        /// </summary>
        private Stream openVerifyTemplate(IFormsPage page)
        {
            _logger.LogDebug("Loading form template");

            var path = "~/App_Data/Templates/Forms";

            if (page is ILinkedFormsPage linkedPage)
            {
                var linkSpecificTemplate = _filesystem.FileInfo.FromFileName(
                    _filesystem.Path.Combine(path, linkedPage.GetBasePage().Id, linkedPage.Id, "DFA-Verification.html"));

                if (linkSpecificTemplate.Exists)
                {
                    _logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id, linkedPage.Id);
                    return linkSpecificTemplate.OpenRead();
                }
            }

            var templateFile = _filesystem.FileInfo.FromFileName(
                _filesystem.Path.Combine(path, page.GetBasePage().Id, "DFA-Verification.html"));

            if (templateFile.Exists)
            {
                _logger.LogDebug("Found template for page {pageId}", page.Id);
                return templateFile.OpenRead();
            }

            // Use root template.
            _logger.LogDebug("Using root template");
            return _filesystem.File.OpenRead(
                _filesystem.Path.Combine(path, "DFA-Verification.html")
            );
        }
    }
}
