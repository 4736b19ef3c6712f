/*
 * Sends a submission as an email. Run first has the configured output items write files into a
 * temporary directory, which later supplies the attachments. It then builds a placeholder filter
 * from metadata, the bundle, globals, form data, the page, the site URL and the user profile, or
 * just the contact email when there is no profile. Subject, body, recipients and sender are
 * resolved through that filter. Every file from the directory is attached, and the message goes
 * out through the SMTP service. Whether sending succeeds or fails, the inner finally disposes the
 * message and deletes the directory; send failures are logged and rethrown.
 */
using System.IO.Abstractions;
using System.Net.Mail;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Util.Filesystem;
using PriraTor.WebApps.Core.Extensions;
using PriraTor.WebApps.Forms.Output.Items;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Encoding;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Filter.Runtime.HtmlConverters;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Templates.Email;
using Microsoft.Extensions.Logging;
using IOutput = PriraTor.WebApps.Administration.Pages.Forms.IOutput;

namespace PriraTor.WebApps.Forms.Output.Email
{
    public class EmailOutputStrategy : IOutputStrategy<Administration.Pages.Forms.Output.IEmailOutput>
    {
        private readonly ISmtpService _smtpService;
        private readonly ILogger<EmailOutputStrategy> _logger;
        private readonly IFileSystem _filesystem;
        private readonly IOutputItemRunner _runnerFactory;
        private readonly SettingsManager _settings;
        private readonly IProfileService _profileService;
        private readonly IEmailTemplateService _emailTemplateService;

        public EmailOutputStrategy(SettingsManager settings, ISmtpService smtpService, IFileSystem filesystem, IOutputItemRunner runnerFactory,
            IProfileService profileService, IEmailTemplateService emailTemplateService, ILogger<EmailOutputStrategy> logger)
        {
            _smtpService = smtpService;
            _filesystem = filesystem;
            _runnerFactory = runnerFactory;
            _settings = settings;
            _profileService = profileService;
            _emailTemplateService = emailTemplateService;
            _logger = logger;
        }

        public async Task Run(Administration.Pages.Forms.Output.IEmailOutput configuration, OutputStrategyContext context)
        {
            // This runs outside both try blocks, so an exception from an item runner propagates
            // before any message work starts.
            var attachments = await createAttachments(configuration, context.Bundle);
            var message = new MailMessage();

            try
            {
                IProfile? profile = null;
                if (!string.IsNullOrEmpty(context.Form.Contact?.UserId))
                {
                    profile = await _profileService.GetSummary(context.Form.Contact.UserId);
                }

				var filterBuilder = new FilterContextBuilderFactory().Default()
                         .AddMetadata(context.Bundle.Metadata)
                         .AddBundleSubmission(context.Bundle)
                         .AddGlobalPlaceholders(_settings)
                         .AddFormData(context.Form)
                         .AddPage(context.Page)
                         .AddSiteUrl(_settings.Cached.NotificationSettings.EmailUrl)
                         .AddUser(profile);

				// Without a profile, a bare "user" object carrying only the contact email is
				// added, so email placeholders still resolve for contacts without an account.
				if (profile == null)
                {
                    if (!string.IsNullOrEmpty(context.Form.Contact?.Email))
                    {
                        var user = new FilterObjectData("user");
                        user.Add(new FilterPrimitive<string>("email", context.Form.Contact.Email));
                        filterBuilder.AddMember(user);
                    }
                }

                var filter = filterBuilder.Build();

                if (string.IsNullOrEmpty(configuration.Subject))
                {
                    // An empty configured subject falls back to this fixed text instead of going
                    // through the filter.
                    message.Subject = "Form submission";
                }
                else
                {
                    message.Subject = await getSubject(configuration, filter);
                }

				var body = string.Empty;
				switch (configuration.BodyType)
				{
					case Administration.Pages.Shared.EmailBodyType.Basic:
						// For the Basic type, the body is the configured HTML, base64-decoded and
						// filtered once in getHtmlContent.
						body = await getHtmlContent(configuration, filter);
						break;
					case Administration.Pages.Shared.EmailBodyType.Template:
						// The Template type requires a template id; a template that loads as null
						// leaves the body empty.
						if (!configuration.EmailTemplateId.HasValue)
							throw new Exception("No email template selected");

						var template = await _emailTemplateService.LoadTemplate(configuration.EmailTemplateId!.Value);

						if (template != null)
						    body = template?.Content ?? string.Empty;
						break;
				}

				while (PlaceholderHelpers.ContainsPlaceholders(body)) //Recursive processing to solve nested templates
				{
					// Each pass replaces one level of placeholders with encoded results, so a
					// value that expands into another placeholder is resolved on the next pass.
					body = (string)await new FilterHelper(filter).Process(body, encodeResults: true);
				}

				message.Body = body ?? string.Empty;
				// in the event of multiple lines in a body the message is transmitted as one long string. Which then makes it difficult to read
				// Replaces \r\n with <br/> in the PriraTor outgoing email.
				message.Body = Regex.Replace(message.Body, @"\r\n?|\n", "<br/>");

				// Addresses are split on ';' with entries trimmed and empty entries dropped, so
				// "a@x; b@x;" gives two recipients.
				var addresses = await getAddresses(configuration, filter);
                foreach (var address in addresses)
                {
                    message.To.Add(address);
                }

                var filterContext = new FilterHelper(filter);
                // Both the sender address and the display name go through the filter before the
                // notification settings turn them into a MailAddress.
                message.From = _settings.Cached.NotificationSettings.GetMailAddress((string)await filterContext.Process(configuration.From), (string)await filterContext.Process(configuration.FromName));

                foreach (var file in attachments.GetFiles())
                {
                    try
                    {
						// A file that cannot be opened is logged and skipped, so one unreadable
						// file does not stop the email from being sent.
						message.Attachments.Add(new Attachment(file.OpenRead(), file.Name));
                        _logger.LogDebug("Added attachment {file}", file.Name);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Failed to add attachment {path} to message", file.FullName);
                        continue;
                    }
                }

                try
                {
                    _logger.LogDebug("Sending form submission to {address}", message.To);
                    // The call takes a fixed label and the output's id, and a false result is
                    // turned into an exception so it takes the same logging path as a thrown
                    // error.
                    var result = await _smtpService.SendEmail(message, "DFA Email Output", ((IOutput)configuration).Id.ToString());
                    if (!result)
                    { 
	                    throw new Exception("Email service returned a failure for sending this email");
                    }
                    
                    _logger.LogInformation(
                        "Submitted form {submissionId} to {address}",
                        context.Bundle.Info.Id,
                        message.To
                    );
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Failed to send form output as email");
                    throw;
                }
                finally
                {
                    // Disposing the message first also disposes its attachments and their open
                    // streams, which lets cleanup delete the files.
                    message.Dispose();
                    cleanup(attachments);
                }
            }
            finally
            {
                message?.Dispose();
            }
        }

        private static async Task<string> getSubject(Administration.Pages.Forms.Output.IEmailOutput configuration, IFilterContext filter)
        {
            return (string)await new FilterHelper(filter).Process(configuration.Subject);
        }

        private static async Task<string> getHtmlContent(Administration.Pages.Forms.Output.IEmailOutput configuration, IFilterContext filter)
        {
            // The stored HTML is base64 text and is decoded before line breaks are removed and
            // placeholders are processed.
            var content = new EncodingHelper().FromBase64(configuration.HtmlContent);

            content = Regex.Replace(content, @"\r\n?|\n", string.Empty); //Removing to account for special characters

            // Results are encoded here the same way as in the body loop in Run.
            return (string)await new FilterHelper(filter).Process(content, encodeResults: true);
        }

        private async Task<string[]> getAddresses(Administration.Pages.Forms.Output.IEmailOutput configuration, IFilterContext filter)
        {
            var addressResult = (string)await new FilterHelper(filter).Process(configuration.Address);
            // For example, "a@x; ;b@x" gives two recipients, "a@x" and "b@x".
            return addressResult.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        /// <summary>
        /// Errors are only logged as warnings, so a leftover temporary directory never fails a send
        /// that has already happened.
        /// </summary>
        private void cleanup(IDirectoryInfo attachments)
        {
            try
            {
                attachments.Delete(recursive: true);
                _logger.LogDebug("Cleaned up attachments directory {path}", attachments.FullName);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to clean up temporary email submission directory {path}", attachments.FullName);
            }
        }

        private async Task<IDirectoryInfo> createAttachments(Administration.Pages.Forms.Output.IEmailOutput output, IBundle submission, CancellationToken cancellationToken = default)
        {
            // Each run gets its own temporary directory, and the items write into it one after
            // another.
            var directory = _filesystem.GetTemporaryDirectory();
            _logger.LogDebug("Outputting files to {path}", directory.FullName);            

            foreach (var item in output.Items)
            {
                _logger.LogDebug("Creating runner for {item}", item);
                await _runnerFactory.Run(directory, item, submission, cancellationToken);
            }

            _logger.LogDebug("Finished outputs");
            return directory;
        }
    }
}
