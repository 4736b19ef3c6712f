/*
 * Handles a request to send a form verification email. It checks that the forms page exists, polls
 * the read database until the submitted form appears, and takes the recipient from the form's
 * email or else from the owner's profile summary. It then builds an absolute verification link
 * carrying the form's token and passes it to the notifier, returning the address used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Notifier;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Timeout;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers
{
    public class SendVerificationEmailRequestHandler : IRequestHandler<SendVerificationEmailRequest, string>
    {
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IUrlHelper _urlHelper;
        private readonly SettingsManager _settingsManager;
        private readonly ILogger<SendVerificationEmailRequestHandler> _logger;
        private readonly FormsReadContext _formsReadContext;
        private readonly IProfileService _profileService;
        private readonly IFormsNotifier _formsNotifier;

        public SendVerificationEmailRequestHandler(
            IPageLocator<IFormsPage> pageLocator,
            IUrlHelper urlHelper,
            SettingsManager settingsManager,
            ILogger<SendVerificationEmailRequestHandler> logger,
            FormsReadContext formsReadContext,
            IProfileService profileService,
            IFormsNotifier formsNotifier)
        {
            _pageLocator = pageLocator;
            _urlHelper = urlHelper;
            _settingsManager = settingsManager;
            _logger = logger;
            _formsReadContext = formsReadContext;
            _profileService = profileService;
            _formsNotifier = formsNotifier;
        }

        public async Task<string> Handle(SendVerificationEmailRequest request,
            CancellationToken cancellationToken)
        {
            // An unknown page id stops the request with KeyNotFoundException before any database
            // polling starts.
            var page = _pageLocator.GetPage(request.PageId);

            if (page == null)
            {
                _logger.LogWarning("Unable to find page with id " + request.PageId);
                throw new KeyNotFoundException("Unable to find forms page with id " + request.PageId);
            }

            // might be delay writing form to db from the original request
            var form = await waitForForm(request.FormId);

            var userEmail = form.Email;
            
            // The profile is consulted only when the form has no email but does have a user id.
            if (string.IsNullOrEmpty(userEmail) && !string.IsNullOrEmpty(form.UserId))
            {
                _logger.LogDebug("No email on form record. Checking user profile for user id " + form.UserId);
                
                var profile = await _profileService.GetSummary(form.UserId);

                userEmail = profile?.Email;
            }

            // Reaching here without an address covers both a form with no user id and a profile
            // lookup that returned null or no email.
            if (string.IsNullOrEmpty(userEmail))
            {
              _logger.LogWarning("Unable to find email to send verification to");  
              throw new Exception("Unable to find email to send verification to");
            }
            
            // The trailing slash is trimmed so that joining the base URL to the action path, which
            // starts with a slash, does not give a double slash.
            var verificationUrl = _settingsManager.Cached.NotificationSettings.EmailUrl.TrimEnd('/') +
            _urlHelper.Action("VerifyForm", "Forms", new { pageId = request.PageId, sessionId = request.SessionId, formId = form.Id, verifyToken = form.VerificationToken });
            
            _logger.LogDebug("Generated verification url for form " + form.Id);

            // request.FormId is the same id as form.Id, because the form was looked up by that id.
            await _formsNotifier.Verify(request.FormId, userEmail, verificationUrl, cancellationToken);
            
            return userEmail;
        }
        
        /// <summary>
        /// Polls until a matching form is found or 30 seconds pass, and never returns null. The
        /// retry waits 100 ms times the attempt number (100, 200, 300 ms and so on), so the total
        /// wait after n retries is 50·n·(n+1) ms and reaches 30 s at about the 24th retry. The
        /// timeout token cancels the pending wait, and the call then fails with
        /// TimeoutRejectedException.
        /// </summary>
        private async Task<FormDto> waitForForm(Guid formId)
        {
            var form = await Policy.TimeoutAsync(TimeSpan.FromSeconds(30), TimeoutStrategy.Optimistic)
                .ExecuteAsync(async timeoutCancellation =>
                    {
                        // A form with neither a UserId nor an Email is filtered out. It counts as
                        // not yet present, so such a form keeps being retried until the timeout.
                        return await Policy
                            .HandleResult<FormDto>(form => form == null)
                            .WaitAndRetryForeverAsync(i => TimeSpan.FromMilliseconds(100 * i)).ExecuteAsync(async retryCancellation => await _formsReadContext.Forms.AsNoTracking().Where(dto => dto.UserId != null || dto.Email != null).FirstOrDefaultAsync(y => y.Id == formId), timeoutCancellation);
                    },
                    CancellationToken.None);
            return form;
        }
    }
}
