/*
 * Sends the email notifications of a forms workflow: dispatch, rejection, review, saved-form
 * access and verification. Each public entry point loads the form through a polling query,
 * resolves its page, builds a MailMessage and hands it to the SMTP service. A message body comes
 * either from a layered set of HTML template files or from a stored email template. Placeholders
 * are then filled through a filter context of URLs, tokens, page data and form metadata, the
 * subject is taken from the body's title element, and a logo image is embedded by content id. The
 * cached notification settings supply the sender address and the base URL of every link.
 */
using System.IO.Abstractions;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Shared;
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
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Templates.Email;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Infrastructure;

/// <summary>
/// Implements IFormsNotifier; one instance holds only injected services and keeps no per-call
/// state, so its methods share nothing but configuration and the file system.
/// </summary>
public class FormsNotifier : IFormsNotifier
{
    /// <summary>
    /// Stores the injected services for later calls; no argument is checked here, so a null
    /// dependency only surfaces when a method first uses it.
    /// </summary>
    public FormsNotifier(IMediator mediator,
        ISmtpService smtpService,
        IFileSystem filesystem,
        SettingsManager settings,
        IPageLocator<IFormsPage> pageLocator,
        IFormStorageRepository formStorage,
        ILogger<FormsNotifier> logger,
        IPermissionsService permissionsService,
        ConfigurationService configurationService,
        IEmailTemplateService emailTemplateService)
    {
        this._mediator = mediator;
        this._smtpService = smtpService;
        this._filesystem = filesystem;
        this._settings = settings;
        this._pageLocator = pageLocator;
        this._formStorage = formStorage;
        this._logger = logger;
        this._permissionsService = permissionsService;
        this._configurationService = configurationService;
        _emailTemplateService = emailTemplateService;
    }

    /// <summary>
    /// Sends one dispatch email to the form's contact; shareLinkId, when given, is passed down so
    /// the links point at that share link's alias or id instead of the page id.
    /// </summary>
    public async Task Dispatch(Guid formId, Guid? shareLinkId = null, CancellationToken cancellationToken = default)
    {
        // Both the global and the DFA-specific switches must be on; if either is off the call ends
        // quietly without loading the form.
        if (!_settings.Cached.NotificationSettings.NotificationsEnabled ||
            !_settings.Cached.NotificationSettings.DfaNotificationsEnabled)
        {
            this._logger.LogDebug("Notifications disabled");
            return;
        }

        this._logger.LogInformation("Requested dispatch notification for form {formId}", formId);

        // The form must exist before anything else runs, because its PageId selects the page whose
        // templates and notification options drive the rest.
        var dto = await getForm(formId, cancellationToken);
        var page = getPage(dto.Form.PageId);

        var contact = dto.Form.Contact;
        // A missing contact, or one whose email is null or whitespace, is not an error: the method
        // logs and returns without sending.
        if (contact == null || contact.Email.IsNullOrWhitespace())
        {
            this._logger.LogDebug(
                "Form {formId} has no contact information associated. Not sending dispatch notification", formId);
            return;
        }

        var smtpService = this._smtpService;
        var mailMessage = await createDispatchMessage(page, formId, contact.Email, shareLinkId, cancellationToken);
        var result = await smtpService.SendEmail(mailMessage, "DFA Dispatch");

        // A false result from the SMTP service becomes an exception, so callers of Dispatch see
        // the failure instead of a silent skip.
        if (!result)
        {
            throw new Exception("Email service returned a failure for sending this email");
        }

        this._logger.LogInformation("Successfully sent dispatch notification to contact {email}.", contact);
    }

    /// <summary>
    /// Sends the rejection email to the form's contact, following the same gates and failure rule
    /// as Dispatch; the rejection comments are added to the placeholders.
    /// </summary>
    public async Task Rejected(Guid formId, CancellationToken cancellationToken)
    {
        if (!_settings.Cached.NotificationSettings.NotificationsEnabled ||
            !_settings.Cached.NotificationSettings.DfaNotificationsEnabled)
        {
            this._logger.LogDebug("Notifications disabled");
            return;
        }

        this._logger.LogDebug("Requested rejection notification for form {formId}", formId);

        var dto = await getForm(formId, cancellationToken);
        var page = getPage(dto.Form.PageId);

        var contact = dto.Form.Contact;
        if (contact == null || contact.Email.IsNullOrWhitespace())
        {
            this._logger.LogDebug(
                "Form {formId} has no contact information associated. Not sending dispatch notification", formId);
            return;
        }

        var smtpService = this._smtpService;
        var mailMessage = await createRejectionMessage(page, formId, contact.Email, cancellationToken);
        var result = await smtpService.SendEmail(mailMessage, "DFA Rejected Notification");

        if (!result)
        {
            throw new Exception("Email service returned a failure for sending this email");
        }

        this._logger.LogInformation("Successfully sent rejection notification to contact {email}.", contact);
    }

    /// <summary>
    /// Notifies every user allowed to see the page's forms overview that a form awaits review, one
    /// email per user.
    /// </summary>
    public async Task Review(Guid formId, CancellationToken cancellationToken)
    {
        if (!_settings.Cached.NotificationSettings.NotificationsEnabled ||
            !_settings.Cached.NotificationSettings.DfaNotificationsEnabled)
        {
            this._logger.LogDebug("Notifications disabled");
            return;
        }

        this._logger.LogDebug("Requested review notification for form {formId}", formId);

        var dto = await getForm(formId, cancellationToken);
        var page = getPage(dto.Form.PageId);

        // Two page-level gates follow the global ones: review must be enabled on the page, and so
        // must review notifications; either being off ends the call without sending.
        if (!page.Review.Enabled)
        {
            this._logger.LogDebug("Review disabled for page {pageId}", page.Id);
            return;
        }

        if (!page.Notifications.EnableReviewNotifications)
        {
            this._logger.LogDebug("Review notifications disabled for page {pageId}", page.Id);
            return;
        }

        // Recipients are the users the permission service authorizes for the forms resource of
        // this page under the overview operation; an empty result means no email is sent.
        var managerUsers = this._permissionsService.Authorized(
            FormsResource
                .ForPage(
                    page.Id),
            "http://webapps.prirator.com/authorization/operations/forms/page#overview");

        foreach (var managerUser in managerUsers)
        {
            // Each recipient is tried on its own; a failure, including a false SMTP result turned
            // into an exception, is logged and the loop moves to the next user, so Review itself
            // does not throw for send errors.
            try
            {
                var smtpService = this._smtpService;
                var mailMessage = await createReviewMessage(page, formId, managerUser.Email, cancellationToken);

                var result = await smtpService.SendEmail(mailMessage, "DFA Review Notification");

                if (!result)
                {
                    throw new Exception("Email service returned a failure for sending this email");
                }

                this._logger.LogDebug("Successfully sent review notification to contact {email}.", managerUser.Email);
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, "Failed to send email to " + managerUser.Email);
            }
        }
    }

    /// <summary>
    /// Only logs the request and completes; no form is loaded and no email is sent.
    /// </summary>
    public Task Remind(Guid formId, CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Requested reminder notification for form {formId}", formId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Emails a link to a saved form to the given address; no notification setting is checked here,
    /// and send failures are logged rather than thrown.
    /// </summary>
    public async Task SendFormAccessUrl(Guid formId, string savedFormUrl, string email,
        CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Requested send form access url notification for form {formId}", formId);

        var dto = await getForm(formId, cancellationToken);
        if (cancellationToken.IsCancellationRequested) return;  //If cancellation is requested, something went wrong gaining the saved form. Don't send a email.

        var page = getPage(dto.Form.PageId);

        // The whole build-and-send step is guarded, so errors while building the message, such as
        // a missing template file, are logged as well.
        try
        {
            var smtpService = this._smtpService;
            var mailMessage =
                await createSendFormAccessUrlMessage(page, formId, email, savedFormUrl, cancellationToken);
            var result = await smtpService.SendEmail(mailMessage, "DFA Form Access");

            if (!result)
            {
                throw new Exception("Email service returned a failure for sending this email");
            }

            this._logger.LogDebug("Successfully sent form access url notification to contact {email}.", email);
        }
        catch (Exception ex)
        {
            this._logger.LogError(ex, "Failed to send email to " + email);
        }
    }

    /// <summary>
    /// Loads the form through the mediator, handing the polling helper a retry condition of a null
    /// Form, a 30 second limit and a fixed 100 ms delay whatever the attempt number i is.
    /// </summary>
    private async Task<FormQueryResult> getForm(Guid formId, CancellationToken cancellationToken)
    {
        return await PollyHelpers.PollWithTimeout(
            result => _mediator.Send(new FormQuery(formId), cancellationToken),
            dto => dto.Form == null, TimeSpan.FromSeconds(30), i => TimeSpan.FromMilliseconds(100),
            cancellationToken);
    }

    /// <summary>
    /// Builds the dispatch message: sender from settings, one recipient, a body chosen by the
    /// page's dispatch body type, placeholders filled, logo attached and subject read from the
    /// filled body.
    /// </summary>
    private async Task<MailMessage> createDispatchMessage(IFormsPage page, Guid formId, string toAddress,
        Guid? shareLinkId, CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);

        // The saved-form token is fetched first because the filter needs it for both the token
        // placeholder and the token URL.
        var token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

        var mailMessage = new MailMessage {From = getFromAddress()};
        mailMessage.To.Add(toAddress);
        var body = string.Empty;

        // Html and any other value, including a null Notifications object, read the file template;
        // only Template uses the stored email template, which yields an empty body when no id is
        // set or nothing is found.
        switch (page.Notifications?.DispatchBodyType)
        {
            case EmailBodyType.Html:
                body = await getDispatchBody(page, cancellationToken);
                break;
            case EmailBodyType.Template:
                body = await getTemplate(page.Notifications?.DispatchEmailTemplateId);
                break;
            default:
                body = await getDispatchBody(page, cancellationToken);
                break;
        }

        var filterHelper = await buildDispatchFilter(page, token, toAddress, cancellationToken, formId, shareLinkId);
        // Placeholders are replaced before the subject is extracted, so a title in the template
        // may itself contain placeholders; the FilterResult is then converted to the body string.
        FilterResult result = await filterHelper.Process(body);
        body = result;

        // The HTML is sent as an alternate view rather than as Body so the logo can be attached to
        // the view as a linked resource.
        var message = AlternateView.CreateAlternateViewFromString(body, Encoding.Default, MediaTypeNames.Text.Html);
        addLogo(message);

        mailMessage.Subject = extractSubject(body);
        mailMessage.AlternateViews.Add(message);

        return mailMessage;
    }

    /// <summary>
    /// Same building steps as the dispatch message, but with the review body type, review template
    /// and review placeholders, which add the form's review URL.
    /// </summary>
    private async Task<MailMessage> createReviewMessage(IFormsPage page, Guid formId, string toAddress,
        CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);

        var token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

        var mailMessage = new MailMessage {From = getFromAddress()};
        mailMessage.To.Add(toAddress);
        var body = string.Empty;

        switch (page.Notifications?.ReviewBodyType)
        {
            case EmailBodyType.Html:
                body = await getReviewBody(page, cancellationToken);
                break;
            case EmailBodyType.Template:
                body = await getTemplate(page.Notifications?.ReviewEmailTemplateId);
                break;
            default:
                body = await getReviewBody(page, cancellationToken);
                break;
        }

        var filterHelper = await buildReviewFilter(page, token, toAddress, cancellationToken, formId);
        FilterResult result = await filterHelper.Process(body);
        body = result;

        var message = AlternateView.CreateAlternateViewFromString(body, Encoding.Default, MediaTypeNames.Text.Html);
        addLogo(message);

        mailMessage.Subject = extractSubject(body);
        mailMessage.AlternateViews.Add(message);

        return mailMessage;
    }

    /// <summary>
    /// Same building steps as the dispatch message, using the rejection body type and template, and
    /// a filter that also carries the rejection comments.
    /// </summary>
    private async Task<MailMessage> createRejectionMessage(IFormsPage page, Guid formId, string toAddress,
        CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);

        var token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

        var mailMessage = new MailMessage {From = getFromAddress()};
        mailMessage.To.Add(toAddress);
        var body = string.Empty;

        switch (page.Notifications?.RejectionBodyType)
        {
            case EmailBodyType.Html:
                body = await getRejectionBody(page, cancellationToken);
                break;
            case EmailBodyType.Template:
                body = await getTemplate(page.Notifications?.RejectionEmailTemplateId);
                break;
            default:
                body = await getRejectionBody(page, cancellationToken);
                break;
        }

        var filterHelper = await buildRejectionFilter(page, token, toAddress, cancellationToken, formId);
        FilterResult result = await filterHelper.Process(body);
        body = result;

        var message = AlternateView.CreateAlternateViewFromString(body, Encoding.Default, MediaTypeNames.Text.Html);
        addLogo(message);

        mailMessage.Subject = extractSubject(body);
        mailMessage.AlternateViews.Add(message);

        return mailMessage;
    }

    /// <summary>
    /// Same building steps as the dispatch message, using the form access body type and template;
    /// the saved form URL supplied by the caller becomes a placeholder.
    /// </summary>
    private async Task<MailMessage> createSendFormAccessUrlMessage(IFormsPage page, Guid formId, string toAddress,
        string savedFormUrl, CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);

        var token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

        var mailMessage = new MailMessage {From = getFromAddress()};
        mailMessage.To.Add(toAddress);
        var body = string.Empty;

        switch (page.Notifications?.FormAccessBodyType)
        {
            case EmailBodyType.Html:
                body = await getSendFormAccessUrlBody(page, cancellationToken);
                break;
            case EmailBodyType.Template:
                body = await getTemplate(page.Notifications?.FormAccessEmailTemplateId);
                break;
            default:
                body = await getSendFormAccessUrlBody(page, cancellationToken);
                break;
        }

        var filterHelper =
            await buildFormAcessUrlFilter(page, token, toAddress, cancellationToken, formId, savedFormUrl);
        FilterResult result = await filterHelper.Process(body);
        body = result;

        var message = AlternateView.CreateAlternateViewFromString(body, Encoding.Default, MediaTypeNames.Text.Html);
        addLogo(message);

        mailMessage.Subject = extractSubject(body);
        mailMessage.AlternateViews.Add(message);

        return mailMessage;
    }

    /// <summary>
    /// Resolves a page id through the page locator; the parameter holds a page id, as every caller
    /// passes dto.Form.PageId or a page's Id.
    /// </summary>
    private IFormsPage getPage(string formId)
    {
        return this._pageLocator.GetPage(formId);
    }

    /// <summary>
    /// Attaches the logo image to the HTML view under content id LogoImage, which is what the cid
    /// reference in the siteLogo placeholder points to; the opened file stream is handed to the
    /// LinkedResource.
    /// </summary>
    private void addLogo(AlternateView mailMessage)
    {
        var fileStream = getLogo().OpenRead();
        var logo = new LinkedResource(fileStream)
        {
            ContentId = "LogoImage",
            ContentType = {MediaType = MediaTypeNames.Image.Png}
        };
        mailMessage.LinkedResources.Add(logo);
    }

    /// <summary>
    /// A custom logo under the customisation folder wins when present; otherwise the bundled logo
    /// is resolved against the process's current directory.
    /// </summary>
    private IFileInfo getLogo()
    {
        if (!this._filesystem.File.Exists(CustomLogoPath))
        {
            return this._filesystem.FileInfo.FromFileName(
                System.IO.Path.Combine(Environment.CurrentDirectory, LogoPath));
        }

        return this._filesystem.FileInfo.FromFileName(CustomLogoPath);
    }

    /// <summary>
    /// Takes the text between the first title tags; because '.' does not match a newline, a title
    /// split across lines does not match.
    /// </summary>
    private string extractSubject(string body)
    {
        var match = Regex.Match(body, "<title>(.*?)</title>");
        if (match.Groups.Count == 0)
        {
            return "";
        }

        return match.Groups[1].Value;
    }

    /// <summary>
    /// Reads the whole dispatch template chosen by openDispatchTemplate into a string; the
    /// cancellation token is not used while reading.
    /// </summary>
    private async Task<string> getDispatchBody(IFormsPage page, CancellationToken cancellationToken)
    {
        using var fs = openDispatchTemplate(page);
        using var streamReader = new StreamReader(fs);
        return await streamReader.ReadToEndAsync();
    }

    /// <summary>
    /// Reads the whole review template chosen by openReviewTemplate into a string.
    /// </summary>
    private async Task<string> getReviewBody(IFormsPage page, CancellationToken cancellationToken)
    {
        using var fs = openReviewTemplate(page);
        using var streamReader = new StreamReader(fs);
        return await streamReader.ReadToEndAsync();
    }

    /// <summary>
    /// Reads the whole form access template chosen by openFormAccessUrlTemplate into a string.
    /// </summary>
    private async Task<string> getSendFormAccessUrlBody(IFormsPage page, CancellationToken cancellationToken)
    {
        using var fs = openFormAccessUrlTemplate(page);
        using var streamReader = new StreamReader(fs);
        return await streamReader.ReadToEndAsync();
    }

    /// <summary>
    /// Reads the whole rejection template chosen by openRejectTemplate into a string.
    /// </summary>
    private async Task<string> getRejectionBody(IFormsPage page, CancellationToken cancellationToken)
    {
        using var fs = openRejectTemplate(page);
        using var streamReader = new StreamReader(fs);
        return await streamReader.ReadToEndAsync();
    }

    /// <summary>
    /// Builds the placeholder context for the form access email: global placeholders, the saved
    /// form URL, page name, recipient, token, logo markup, the stored form's metadata and the site
    /// URL.
    /// </summary>
    private async Task<FilterHelper> buildFormAcessUrlFilter(IFormsPage page, string savedToken, string toAddress,
        CancellationToken cancellationToken, Guid formId, string savedFormUrl)
    {
        var contextBuilder = new FilterContextBuilderFactory().Default();
        contextBuilder.AddGlobalPlaceholders(_settings);
        contextBuilder.AddMember(new FilterPrimitive<string>("savedFormUrl", savedFormUrl));
        contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
        contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
        contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));
        contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));

        contextBuilder.AddMetadata(await getMetadata(formId, page.Id, cancellationToken));

        contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);

        return new FilterHelper(contextBuilder.Build());
    }

    /// <summary>
    /// Builds the review placeholders; formUrl links to the page with the form id and formReviewUrl
    /// to the form's review screen, with no share link involved.
    /// </summary>
    private async Task<FilterHelper> buildReviewFilter(IFormsPage page, string savedToken, string toAddress,
        CancellationToken cancellationToken, Guid formId)
    {
        var contextBuilder = new FilterContextBuilderFactory().Default();
        contextBuilder.AddGlobalPlaceholders(_settings);
        contextBuilder.AddMember(new FilterPrimitive<string>("formUrl", getUrl(page.Id, formId)));
        contextBuilder.AddMember(new FilterPrimitive<string>("formReviewUrl", getReviewUrl(formId)));
        contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
        contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
        contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));
        contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));

        contextBuilder.AddMetadata(await getMetadata(formId, page.Id, cancellationToken));

        contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);
        return new FilterHelper(contextBuilder.Build());
    }

    /// <summary>
    /// Builds the rejection placeholders, including formTokenUrl so the contact can reopen the
    /// saved form by token.
    /// </summary>
    private async Task<FilterHelper> buildRejectionFilter(IFormsPage page, string savedToken, string toAddress,
        CancellationToken cancellationToken, Guid formId)
    {
        var contextBuilder = new FilterContextBuilderFactory().Default();
        contextBuilder.AddGlobalPlaceholders(_settings);
        contextBuilder.AddMember(new FilterPrimitive<string>("formUrl", getUrl(page.Id, formId)));
        contextBuilder.AddMember(new FilterPrimitive<string>("formTokenUrl", getTokenUrl(page.Id, savedToken)));
        contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
        contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
        contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));
        contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));

        contextBuilder.AddMetadata(await getMetadata(formId, page.Id, cancellationToken));

        contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);

        // The comments come from a fresh form query, separate from the one the caller polled; they
        // may be null when the form has no rejection.
        var comments = await getRejectionComments(formId, cancellationToken);
        contextBuilder.AddMember(new FilterPrimitive<string>("comments", comments));

        return new FilterHelper(contextBuilder.Build());
    }

    /// <summary>
    /// Returns the rejection comments of the form, or null when the form or its rejection is
    /// missing.
    /// </summary>
    private async Task<string> getRejectionComments(Guid formId, CancellationToken cancellationToken)
    {
        var formQueryResult = await _mediator.Send(new FormQuery(formId), cancellationToken);
        return formQueryResult.Form?.Rejection?.Comments;
    }

    /// <summary>
    /// Builds the dispatch placeholders; both formUrl and formTokenUrl honour shareLinkId so that
    /// links open the shared alias when it is known.
    /// </summary>
    private async Task<FilterHelper> buildDispatchFilter(IFormsPage page, string savedToken, string toAddress,
        CancellationToken cancellationToken, Guid formId, Guid? shareLinkId)
    {
        var contextBuilder = new FilterContextBuilderFactory().Default();
        contextBuilder.AddGlobalPlaceholders(_settings);
        contextBuilder.AddMember(new FilterPrimitive<string>("formUrl", getUrl(page.Id, formId, shareLinkId)));
        contextBuilder.AddMember(new FilterPrimitive<string>("formTokenUrl",
            getTokenUrl(page.Id, savedToken, shareLinkId)));
        contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
        contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
        contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));
        contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));

        contextBuilder.AddMetadata(await getMetadata(formId, page.Id, cancellationToken));

        contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);

        return new FilterHelper(contextBuilder.Build());
    }

    /// <summary>
    /// Uses the stored form's metadata, or an empty collection when storage returns no form, so the
    /// filter always receives a collection.
    /// </summary>
    private async Task<IMetadataCollection> getMetadata(Guid formId, string pageId, CancellationToken cancellationToken)
    {
        return (await this._formStorage.GetForm(formId, pageId, cancellationToken))?.Metadata ?? MetadataCollection.Empty;
    }

    /// <summary>
    /// Asks the mediator for the saved session of this page and token and throws
    /// InvalidOperationException when none is found.
    /// </summary>
    private async Task<Guid> openSession(IFormsPage page, string savedToken, CancellationToken cancellationToken)
    {
        var sessionId =
            await _mediator.Send(new GetSavedSession(page.Id, savedToken), cancellationToken);

        if (!sessionId.HasValue)
        {
            throw new InvalidOperationException();
        }

        return sessionId.Value;
    }

    /// <summary>
    /// Markup for the siteLogo placeholder; its cid:LogoImage source resolves only because addLogo
    /// attaches the image with that content id.
    /// </summary>
    private static string buildSiteLogo()
    {
        return
            "<img alt=\"NORVETRALogo\" src=\"cid:LogoImage\" id=\"NORVETRALogo\" width=\"327\" style=\"width: 100 %; max-width: 327px;\">";
    }

    /// <summary>
    /// Picks the dispatch template by precedence: a folder for the linked page under its base page,
    /// then the base page's folder, then in Azure mode a copy under the current directory, then the
    /// shared root template.
    /// </summary>
    private Stream openDispatchTemplate(IFormsPage page)
    {
        this._logger.LogDebug("Loading form template");
        var templatesPath = "~/App_Data/Templates/Forms";
        // Only linked pages get the first lookup; for a base page id p1 and link id l1 the file is
        // ~/App_Data/Templates/Forms/p1/l1/DFA-Dispatch.html.
        if (page is ILinkedFormsPage linkedPage)
        {
            var file = this._filesystem.FileInfo.FromFileName(
                this._filesystem.Path.Combine(templatesPath, linkedPage.GetBasePage().Id,
                    linkedPage.Id, "DFA-Dispatch.html"));
            if (file.Exists)
            {
                this._logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id,
                    linkedPage.Id);
                return file.OpenRead();
            }
        }

        // The page-level template is keyed by the base page id, so a linked page without its own
        // file falls back to its base page's template.
        var rootFile = this._filesystem.FileInfo.FromFileName(
            this._filesystem.Path.Combine(templatesPath, page.GetBasePage().Id,
                "DFA-Dispatch.html"));

        if (rootFile.Exists)
        {
            this._logger.LogDebug("Found template for page {pageId}", page.Id);
            return rootFile.OpenRead();
        }

        if (this._configurationService.IsAzureMode)
        {
            this._logger.LogDebug("Checking if azure app service template exists");
            // The leading ~ and then / are trimmed so the path combines under the current
            // directory, giving App_Data/Templates/Forms/DFA-Dispatch.html below it.
            var azurePath = System.IO.Path.Combine(Environment.CurrentDirectory,
                templatesPath.TrimStart('~').TrimStart('/'),
                "DFA-Dispatch.html");

            if (checkAzureTemplate(azurePath, out var stream))
            {
                return stream;
            }
        }

        this._logger.LogDebug("Using root template");
        // The last fallback is opened without an existence check, so a missing root template
        // surfaces as an error from OpenRead.
        return this._filesystem.File.OpenRead(this._filesystem.Path.Combine(templatesPath, "DFA-Dispatch.html"));
    }

    /// <summary>
    /// Same precedence as openDispatchTemplate, for DFA-Review.html.
    /// </summary>
    private Stream openReviewTemplate(IFormsPage page)
    {
        this._logger.LogDebug("Loading form template");
        var templatesPath = "~/App_Data/Templates/Forms";
        if (page is ILinkedFormsPage linkedPage)
        {
            var file = this._filesystem.FileInfo.FromFileName(
                this._filesystem.Path.Combine(templatesPath, linkedPage.GetBasePage().Id,
                    linkedPage.Id, "DFA-Review.html"));
            if (file.Exists)
            {
                this._logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id,
                    linkedPage.Id);
                return file.OpenRead();
            }
        }

        var rootFile = this._filesystem.FileInfo.FromFileName(
            this._filesystem.Path.Combine(templatesPath, page.GetBasePage().Id,
                "DFA-Review.html"));

        if (rootFile.Exists)
        {
            this._logger.LogDebug("Found template for page {pageId}", page.Id);
            return rootFile.OpenRead();
        }

        if (this._configurationService.IsAzureMode)
        {
            var azurePath = System.IO.Path.Combine(Environment.CurrentDirectory,
                templatesPath.TrimStart('~').TrimStart('/'),
                "DFA-Review.html");

            if (checkAzureTemplate(azurePath, out var stream))
            {
                return stream;
            }
        }

        this._logger.LogDebug("Using root template");
        return this._filesystem.File.OpenRead(
            this._filesystem.Path.Combine(templatesPath, "DFA-Review.html"));
    }

    /// <summary>
    /// Same precedence as openDispatchTemplate, for DFA-FormAccessUrl.html.
    /// </summary>
    private Stream openFormAccessUrlTemplate(IFormsPage page)
    {
        this._logger.LogDebug("Loading form template");
        var templatesPath = "~/App_Data/Templates/Forms";
        if (page is ILinkedFormsPage linkedPage)
        {
            var file = this._filesystem.FileInfo.FromFileName(
                this._filesystem.Path.Combine(templatesPath, linkedPage.GetBasePage().Id,
                    linkedPage.Id, "DFA-FormAccessUrl.html"));
            if (file.Exists)
            {
                this._logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id,
                    linkedPage.Id);
                return file.OpenRead();
            }
        }

        var rootFile = this._filesystem.FileInfo.FromFileName(
            this._filesystem.Path.Combine(templatesPath, page.GetBasePage().Id,
                "DFA-FormAccessUrl.html"));

        if (rootFile.Exists)
        {
            this._logger.LogDebug("Found template for page {pageId}", page.Id);
            return rootFile.OpenRead();
        }

        if (this._configurationService.IsAzureMode)
        {
            var azurePath = System.IO.Path.Combine(Environment.CurrentDirectory,
                templatesPath.TrimStart('~').TrimStart('/'),
                "DFA-FormAccessUrl.html");

            if (checkAzureTemplate(azurePath, out var stream))
            {
                return stream;
            }
        }

        this._logger.LogDebug("Using root template");
        return this._filesystem.File.OpenRead(
            this._filesystem.Path.Combine(templatesPath, "DFA-FormAccessUrl.html"));
    }

    /// <summary>
    /// Same precedence as openDispatchTemplate, for DFA-Rejection.html.
    /// </summary>
    private Stream openRejectTemplate(IFormsPage page)
    {
        this._logger.LogDebug("Loading form template");
        var templatesPath = "~/App_Data/Templates/Forms";
        if (page is ILinkedFormsPage linkedPage)
        {
            var file = this._filesystem.FileInfo.FromFileName(
                this._filesystem.Path.Combine(templatesPath, linkedPage.GetBasePage().Id,
                    linkedPage.Id, "DFA-Rejection.html"));
            if (file.Exists)
            {
                this._logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id,
                    linkedPage.Id);
                return file.OpenRead();
            }
        }

        var rootFile = this._filesystem.FileInfo.FromFileName(
            this._filesystem.Path.Combine(templatesPath, page.GetBasePage().Id,
                "DFA-Rejection.html"));

        if (rootFile.Exists)
        {
            this._logger.LogDebug("Found template for page {pageId}", page.Id);
            return rootFile.OpenRead();
        }

        if (this._configurationService.IsAzureMode)
        {
            var azurePath = System.IO.Path.Combine(Environment.CurrentDirectory,
                templatesPath.TrimStart('~').TrimStart('/'),
                "DFA-Rejection.html");

            if (checkAzureTemplate(azurePath, out var stream))
            {
                return stream;
            }
        }

        this._logger.LogDebug("Using root template");
        return this._filesystem.File.OpenRead(
            this._filesystem.Path.Combine(templatesPath, "DFA-Rejection.html"));
    }

#pragma warning disable CS0612
    private string getBestLink(IFormLink link) => !string.IsNullOrEmpty(link.Alias) ? link.Alias : link.Id.ToString();
#pragma warning restore CS0612

    /// <summary>
    /// Builds a form link from the settings' EmailUrl, which is concatenated directly and so needs
    /// a trailing slash; with a share link aliased apply the result is
    /// {EmailUrl}app/forms/page/apply?formId={formId}.
    /// </summary>
    private string getUrl(string pageId, Guid formId, Guid? shareLinkId = null)
    {
        if (shareLinkId.HasValue)
        {
            // The share link is searched on the page's Links; an unknown id falls through to the
            // page id form of the URL.
            var shareLink = this._pageLocator.GetPage(pageId).Links.Where(y => y.Id == shareLinkId)
                .FirstOrDefault();
            if (shareLink != null)
            {
                return
                    $"{_settings.Cached.NotificationSettings.EmailUrl}app/forms/page/{getBestLink(shareLink)}?formId={formId}";
            }
        }

        return
            $"{_settings.Cached.NotificationSettings.EmailUrl}app/forms/page/{pageId}?formId={formId}";
    }

    /// <summary>
    /// Loads a stored email template; a null id, a missing template or null content all give an
    /// empty body, which still passes through the filter and yields an empty subject.
    /// </summary>
    private async Task<string> getTemplate(Guid? emailTemplateId)
    {
        if (!emailTemplateId.HasValue)
        {
            return string.Empty;
        }

        var template = await _emailTemplateService.LoadTemplate(emailTemplateId.Value);

        return template?.Content ?? string.Empty;
    }

    /// <summary>
    /// Same URL rules as getUrl, but carrying savedToken instead of formId, so the link reopens a
    /// saved form.
    /// </summary>
    private string getTokenUrl(string pageId, string token, Guid? shareLinkId = null)
    {
        if (shareLinkId.HasValue)
        {
            var shareLink = this._pageLocator.GetPage(pageId).Links.Where(y => y.Id == shareLinkId)
                .FirstOrDefault();
            if (shareLink != null)
            {
                return
                    $"{_settings.Cached.NotificationSettings.EmailUrl}app/forms/page/{getBestLink(shareLink)}?savedToken={token}";
            }
        }

        return
            $"{_settings.Cached.NotificationSettings.EmailUrl}app/forms/page/{pageId}?savedToken={token}";
    }

    /// <summary>
    /// Link to the form's review screen; it depends only on the form id and the base URL.
    /// </summary>
    private string getReviewUrl(Guid formId)
    {
        return $"{_settings.Cached.NotificationSettings.EmailUrl}app/forms/forms/{formId}/review/";
    }

    /// <summary>
    /// The sender comes from the cached notification settings on every message.
    /// </summary>
    private MailAddress getFromAddress()
    {
        return this._settings.Cached.NotificationSettings.GetMailAddress();
    }

    /// <summary>
    /// Sends a verification email to the given address; like Dispatch it throws when the SMTP
    /// service reports failure, but it checks no notification settings and no contact.
    /// </summary>
    public async Task Verify(Guid formId, string email, string verificationUrl, CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Requested verification notification for form {formId}", formId);

        var dto = await getForm(formId, cancellationToken);
        var page = getPage(dto.Form.PageId);

        var smtpService = this._smtpService;
        var mailMessage = await createVerifyMessage(page, formId, email, verificationUrl, cancellationToken);
        var result = await smtpService.SendEmail(mailMessage, "DFA Verify Notification");

        if (!result)
        {
            throw new Exception("Email service returned a failure for sending this email");
        }

        this._logger.LogInformation("Successfully sent verification notification to contact {email}.", email);
    }

    /// <summary>
    /// Same building steps as the dispatch message, using the verification body type and template,
    /// with the caller's verification URL as a placeholder.
    /// </summary>
    private async Task<MailMessage> createVerifyMessage(IFormsPage page, Guid formId, string toAddress,
        string verifyUrl, CancellationToken cancellationToken)
    {
        this._logger.LogDebug("Building form notification message body for {savedId} in {page}", formId, page);

        var token = await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);

        var mailMessage = new MailMessage {From = getFromAddress()};
        mailMessage.To.Add(toAddress);
        var body = string.Empty;

        switch (page.Notifications?.VerificationBodyType)
        {
            case EmailBodyType.Html:
                body = await getVerifyBody(page);
                break;
            case EmailBodyType.Template:
                body = await getTemplate(page.Notifications?.VerificationEmailTemplateId);
                break;
            default:
                body = await getVerifyBody(page);
                break;
        }

        var filterHelper = await buildVerifyFilter(page, token, toAddress, verifyUrl, formId);
        FilterResult result = await filterHelper.Process(body);
        body = result;

        var message = AlternateView.CreateAlternateViewFromString(body, Encoding.Default, MediaTypeNames.Text.Html);
        addLogo(message);

        mailMessage.Subject = extractSubject(body);
        mailMessage.AlternateViews.Add(message);

        return mailMessage;
    }

    /// <summary>
    /// Reads the whole verification template chosen by openVerifyTemplate into a string.
    /// </summary>
    private async Task<string> getVerifyBody(IFormsPage page)
    {
        using var fs = openVerifyTemplate(page);
        using var streamReader = new StreamReader(fs);
        return await streamReader.ReadToEndAsync();
    }

    /// <summary>
    /// Builds the verification placeholders; unlike the other filters, no form metadata is added,
    /// so metadata placeholders are not filled for this email.
    /// </summary>
    private async Task<FilterHelper> buildVerifyFilter(IFormsPage page, string savedToken, string toAddress,
        string verifyUrl, Guid formId)
    {
        var contextBuilder = new FilterContextBuilderFactory().Default();
        contextBuilder.AddGlobalPlaceholders(_settings);
        contextBuilder.AddMember(new FilterPrimitive<string>("formVerifyUrl", verifyUrl));
        contextBuilder.AddMember(new FilterPrimitive<string>("formUrl", getUrl(page.Id, formId)));
        contextBuilder.AddMember(new FilterPrimitive<string>("formTokenUrl", getTokenUrl(page.Id, savedToken)));
        contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
        contextBuilder.AddMember(new FilterPrimitive<string>("toAddress", toAddress));
        contextBuilder.AddMember(new FilterPrimitive<string>("token", savedToken));
        contextBuilder.AddMember(new FilterPrimitive<string>("siteLogo", buildSiteLogo()));

        contextBuilder.AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl);

        return new FilterHelper(contextBuilder.Build());
    }

    /// <summary>
    /// Same precedence as openDispatchTemplate, for DFA-Verification.html.
    /// </summary>
    private Stream openVerifyTemplate(IFormsPage page)
    {
        this._logger.LogDebug("Loading form template");
        var templatesPath = "~/App_Data/Templates/Forms";
        if (page is ILinkedFormsPage linkedPage)
        {
            var file = this._filesystem.FileInfo.FromFileName(
                this._filesystem.Path.Combine(templatesPath, linkedPage.GetBasePage().Id,
                    linkedPage.Id, "DFA-Verification.html"));
            if (file.Exists)
            {
                this._logger.LogDebug("Found linked form template for {pageId} and link {linkId}", linkedPage.Page.Id,
                    linkedPage.Id);
                return file.OpenRead();
            }
        }

        var rootFile = this._filesystem.FileInfo.FromFileName(
            this._filesystem.Path.Combine(templatesPath, page.GetBasePage().Id,
                "DFA-Verification.html"));

        if (rootFile.Exists)
        {
            this._logger.LogDebug("Found template for page {pageId}", page.Id);
            return rootFile.OpenRead();
        }

        if (this._configurationService.IsAzureMode)
        {
            var azurePath = System.IO.Path.Combine(Environment.CurrentDirectory,
                templatesPath.TrimStart('~').TrimStart('/'),
                "DFA-Verification.html");

            if (checkAzureTemplate(azurePath, out var stream))
            {
                return stream;
            }
        }

        this._logger.LogDebug("Using root template");
        return this._filesystem.File.OpenRead(this._filesystem.Path.Combine(templatesPath, "DFA-Verification.html"));
    }

    /// <summary>
    /// Opens a template through System.IO.File directly, so it reads the real disk rather than the
    /// injected file system; it returns false with a null stream outside Azure mode or when the
    /// file is absent.
    /// </summary>
    private bool checkAzureTemplate(string path, out Stream? fileRead)
    {
        fileRead = null;
        if (!this._configurationService.IsAzureMode)
        {
            return false;
        }

        if (!File.Exists(path))
        {
            return false;
        }

        fileRead = File.OpenRead(path);
        return true;
    }

    /// <summary>
    /// The services below are set once in the constructor and shared by every call.
    /// </summary>
    private readonly IMediator _mediator;
    private readonly ISmtpService _smtpService;
    private readonly IFileSystem _filesystem;
    private readonly SettingsManager _settings;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly ILogger<FormsNotifier> _logger;
    private readonly IFormStorageRepository _formStorage;
    private readonly IPermissionsService _permissionsService;
    private readonly ConfigurationService _configurationService;
    private readonly IEmailTemplateService _emailTemplateService;

    /// <summary>
    /// Bundled logo path, combined with the current directory when no custom logo exists.
    /// </summary>
    public const string LogoPath = "wwwroot/content/logo.png";
    /// <summary>
    /// Custom logo path, checked through the injected file system before the bundled one.
    /// </summary>
    public const string CustomLogoPath = "~/App_Data/Customisation/logo.png";
}
