/*
 * Creates new forms from a submission, one per recipient address, and sends a notification for
 * each. Run builds a filter from the bundle's metadata, global placeholders, the bundle, form data
 * and the submitting user's profile, then splits the filtered ToAddress into addresses. For each
 * address, mediator commands create a form and may assign it to a campaign. Storage then gives the
 * form the bundle's metadata and a copy of every attachment. The repository is committed once
 * after all addresses, and notifications are sent only after that, in creation order.
 */
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.Integration.Metadata;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Notifier;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Encryption;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Filter.Runtime.Data;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Output.Dispatch
{
    public class DispatchOutputStrategy : IOutputStrategy<IDispatchOutput>
    {
        private readonly ILogger<DispatchOutputStrategy> _logger;
        private readonly IMediator _mediator;
        private readonly IFormStorageRepository _formStorage;
        private readonly IFormsNotifier _notifier;
        private readonly SettingsModel _settingsModel;
        private readonly IProfileService _profileService;

        public DispatchOutputStrategy(IMediator mediator, IFormStorageRepository formStorage, IFormsNotifier notifier, SettingsModel settingsModel,
	        IProfileService profileService,
	        ILogger<DispatchOutputStrategy> logger)
        {
            _mediator = mediator;
            _formStorage = formStorage;
            _notifier = notifier;
            _settingsModel = settingsModel;
            _profileService = profileService;
            _logger = logger;
        }

        public async Task Run(IDispatchOutput configuration, OutputStrategyContext context)
        {
	        // The profile is looked up by context.UserId without a null or empty check, and it
	        // goes straight into AddUser.
	        var profile = await _profileService.GetSummary(context.UserId);
			// The default token can never be cancelled; it is only passed on to the notifier.
			CancellationToken cancellationToken = default;

            var filter = new FilterContextBuilderFactory()
                         .Default()
                         .AddMetadata(context.Bundle.Metadata)
                         .AddGlobalPlaceholders(_settingsModel)
                         .AddBundleSubmission(context.Bundle)
                         .AddFormData(context.Form)
                         .AddUser(profile)
                         .Build();

            Guid? campaignId = null;
            if (!string.IsNullOrEmpty(configuration.CampaignId))
            {
                // CampaignId must be Guid text; a malformed value throws here, before any form is
                // created.
                campaignId = new Guid(configuration.CampaignId);
            }

            var created = await createForm(configuration, context, filter, pageId: configuration.PageId, campaignId: campaignId);

            _logger.LogDebug("Dispatching notifications for created forms");
            // These ids come back only after createForm has committed, so each notification refers
            // to a stored form.
            foreach (var form in created)
            {
                await sendNotification(form, cancellationToken);
            }
        }

        /// <summary>
        /// Failures are logged and rethrown wrapped, so Run stops at the first failed notification;
        /// forms already committed stay in storage.
        /// </summary>
        private async Task sendNotification(Guid formId, CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogDebug("Dispatching notification for form {formId}", formId);
                await _notifier.Dispatch(formId, cancellationToken: cancellationToken);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to dispatch notification for {formId}", formId);
                throw new Exception("Failed to dispatch notification", e);
            }
        }

        private async Task<IEnumerable<Guid>> createForm(IDispatchOutput configuration, OutputStrategyContext context, IFilterContext filter, string? pageId, Guid? campaignId = null, Guid? linkId = null)
        {
            List<Guid> created = new List<Guid>();

            var addresses = await getAddresses(configuration, filter);
            foreach (var email in addresses)
            {
                // The mediator returns the new form's id, and the recipient address is set through
                // the object initializer.
                var formId = await _mediator.Send(new CreateFormCommand(pageId: configuration.PageId, campaignId: campaignId)
                {
                    Email = email
                });
                _logger.LogDebug("Created form {formId} for email {address}", formId, email);

                if (campaignId.HasValue)
                {
                    // Campaign assignment runs as a separate command after creation, and only when
                    // a campaign id was parsed.
                    await _mediator.Send(new AssignFormToCampaignCommand(formId, campaignId.Value));
                    _logger.LogDebug("Assigned form {formId} to campaign {campaginId}", formId, campaignId);
                }

                // The storage record is created under the same id, takes the bundle's metadata,
                // and is saved with UpdateForm before the attachments are added.
                var form = await _formStorage.CreateForm(formId, pageId: pageId);
                _logger.LogDebug("Applied metadata to form {formId}", formId);
                form.Metadata = context.Bundle.Metadata;

                await _formStorage.UpdateForm(form);

                foreach (var attachment in context.Bundle.Attachments)
                {
                    // Each attachment stream is disposed in the finally block even if
                    // AddAttachment throws; attachment ids must be Guid text or the Guid
                    // constructor throws.
                    var fs = attachment.Open();
                    try
                    {
                        await _formStorage.AddAttachment(new Guid(attachment.Info.Id), formId, attachment.Info.Name, fs, pageId: pageId);
                    }
                    finally
                    {
                        if (fs != null)
                            await fs.DisposeAsync();
                    }
                }
                created.Add(formId);
                _logger.LogDebug("Finished initiating form {formId}", formId);
            }

            // There is a single commit after all addresses, so an exception for any address means
            // this commit is never reached.
            await _formStorage.Commit();
            return created;
        }

        private static async Task<string[]> getAddresses(IDispatchOutput configuration, IFilterContext filter)
        {
            var addressResult = (string)await new FilterHelper(filter).Process(configuration.ToAddress);
            // Split on ';' with entries trimmed and empty entries dropped.
            return addressResult.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
