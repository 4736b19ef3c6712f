/*
 * Handles a form dispatch request after checking that the caller may create forms on the page.
 * With a FormId it re-sends that form's notification, otherwise it creates one form per address
 * and notifies each one. New forms are built through mediator commands, given metadata in form
 * storage and committed once. Tokens are then read back from the read context. Re-dispatch may
 * first reassign the form's contact, and then polls the read context until the new email shows
 * before it notifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.App.Forms.API.Dispatcher.Models;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Notifier;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MediatR;
using Polly;

namespace PriraTor.WebApps.App.Forms.API.Dispatcher.Requests.Handlers
{
    public class DispatchFormRequestHandler: IRequestHandler<DispatchFormRequest, DispatchFormResponse>
    {
        private readonly IMediator _mediator;
        private readonly ILogger<DispatchFormRequestHandler> _logger;
        private readonly IFormStorageRepository _formStorage;
        private readonly IFormsNotifier _notifier;
        private readonly FormsReadContext _readContext;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal User;

        /// <summary>
        /// Built once and shared by all handler instances; it only maps payload metadata items into
        /// an IMetadataCollection through MetadataProfile.
        /// </summary>
        private static readonly IMapper MetadataMapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile(new MetadataProfile());
        }).CreateMapper();

        public DispatchFormRequestHandler(IMediator mediator, 
            IFormsNotifier notifier, 
            IFormStorageRepository formStorage, 
            ILogger<DispatchFormRequestHandler> logger, 
            FormsReadContext readContext, 
            IPermissionsService authz, 
            IPrincipal user)
        {
            _mediator = mediator;
            _notifier = notifier;
            _formStorage = formStorage;
            _logger = logger;
            _readContext = readContext;
            _authz = authz;
            User = user;
        }

        /// <summary>
        /// Runs first in Handle, so both the create and the re-dispatch path need the page-level
        /// create permission; a denial throws UnauthorizedAccessException instead of returning a
        /// result.
        /// </summary>
        private void guard(DispatchFormRequest request)
        {
            if (!_authz.Authorize(User, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
            {
                throw new UnauthorizedAccessException();
            }
        }

        public async Task<DispatchFormResponse> Handle(DispatchFormRequest request, CancellationToken cancellationToken)
        {
            guard(request);

            // A FormId switches to re-dispatch, where CampaignId and Metadata are not used and no
            // new form is created.
            if (request.Payload.FormId.HasValue)
            {
                _logger.LogDebug("Dispatching existing form");
                return await redispatchForm(request, cancellationToken);
            }

            var response = new DispatchFormResponse();
            
            _logger.LogDebug("Creating forms requested for addresses");
            // All forms are created and committed before any notification is sent, so a failed
            // notification still leaves the forms stored.
            var formIds = await createForm(request);
            
            _logger.LogDebug("Dispatching notifications for created forms");
            // Tokens are added in Addresses order. A failed notification throws out of the loop,
            // so later forms get no notification and no token is returned. Empty Addresses yields
            // an empty list.
            foreach (var form in formIds)
            {
                await sendNotification(form, request.Payload.LinkId, cancellationToken);

                // FirstOrDefaultAsync gives null when the form is not yet visible in the read
                // model, and that null is still added.
                var token = await _readContext.Forms.AsNoTracking()
                    .Where(y => y.Id == form)
                    .Select(f => f.Token)
                    .FirstOrDefaultAsync();

                response.Tokens.Add(token);
            }

            return response;
        }

        private async Task<DispatchFormResponse> redispatchForm(DispatchFormRequest request, CancellationToken cancellationToken)
        {
            // The form must belong to the request's page, so a FormId from another page is refused
            // even though the page permission passed.
            if (!await _readContext.Forms.AsNoTracking()
                    .AnyAsync(y => y.Id == request.Payload.FormId.Value && y.PageId == request.PageId, cancellationToken))
            {
                throw new UnauthorizedAccessException();
            }

            if (request.Payload.Addresses.Any())
            {
                var form = await _readContext.Forms.AsNoTracking()
                    .Where(y => y.Id == request.Payload.FormId.Value)
                    .FirstOrDefaultAsync();

                // Only the first address counts on re-dispatch; the others are ignored.
                var email = request.Payload.Addresses.First();

                // Reassign only when the address differs ignoring case and no user is linked to
                // the form; a change in letter case alone keeps the current contact.
                if (!string.Equals(email, form.Email, StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(form.UserId))
                {
                    await _mediator.Send(AssignFormContactCommand.FromExternal(form.Id, email));
                    // Waits for the read model to show the new email, so the notification is sent
                    // after the reassignment is visible.
                    await waitForRead(form.Id, email, cancellationToken);
                }
            }

            await sendNotification(request.Payload.FormId!.Value, cancellationToken: cancellationToken);

            // Re-dispatch returns an empty Tokens list.
            return new DispatchFormResponse {  };
        }

        /// <summary>
        /// Polls the read context for the form with this exact email. The wait lambda grows
        /// linearly, so attempt 3 waits 300 ms, and the whole wait is bounded by 30 seconds.
        /// </summary>
        private async Task waitForRead(Guid formId, string email, CancellationToken cancellationToken)
        {
            await PollyHelpers
                .PollWithTimeout<bool>(
                    query: async token => {
                        return await _readContext.Forms.AsNoTracking()
                            .Where(dto => dto.Id == formId && dto.Email == email)
                            .AnyAsync(cancellationToken: token);
                    },
                    test: b => { return !b; },
                    timeout: TimeSpan.FromSeconds(30),
                    wait: (i) => { return TimeSpan.FromMilliseconds(i * 100); },
                    cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Logs any notifier failure, cancellation included, and rethrows it as a generic Exception
        /// with the original as the inner exception.
        /// </summary>
        private async Task sendNotification(Guid formId, Guid? shareLinkId = null, CancellationToken cancellationToken = default)
        {
            try{
                _logger.LogDebug("Dispatching notification for form {formId}", formId);
                await _notifier.Dispatch(formId, shareLinkId, cancellationToken);
                
            } catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to dispatch notification for {formId}", formId);
                throw new Exception("Failed to dispatch notification", ex);
            }
        }

        /// <summary>
        /// For each address it sends the create, dispatch-event and optional campaign commands,
        /// then builds the stored form. Storage is committed once after the loop, and the returned
        /// ids follow Addresses order.
        /// </summary>
        private async Task<IEnumerable<Guid>> createForm(DispatchFormRequest request)
        {
            var formIds = new List<Guid>();

            foreach (var email in request.Payload.Addresses)
            {

                var formId = await _mediator.Send(new CreateFormCommand(request.PageId, request.Payload.CampaignId) { Email = email });
                await _mediator.Send(new AddDispatchEventCommand(formId, email));

                _logger.LogDebug("Created form {formId} for email {address}", formId, email);

                if (request.Payload.CampaignId.HasValue)
                {
                    await _mediator.Send(new AssignFormToCampaignCommand(formId, request.Payload.CampaignId.GetValueOrDefault()));
                    _logger.LogDebug("Assigned form {formId} to campaign {campaginId}", formId, request.Payload.CampaignId);
                }

                var f = await _formStorage.CreateForm(formId, request.PageId);
                _logger.LogDebug("Applied metadata to form {formId}", formId);
                
                // Metadata is reset to an empty collection before payload values are merged, so
                // each form gets only the request's metadata.
                f.Metadata = new MetadataCollection();

                // Null or empty payload metadata skips mapping and leaves the collection empty.
                if (request.Payload.Metadata is not null && request.Payload.Metadata.Any())
                {
                    var metadata = MetadataMapper.Map<IMetadataCollection>(request.Payload.Metadata);
                    f.Metadata.Merge(metadata);
                }

                await _formStorage.UpdateForm(f);

                formIds.Add(formId);
                _logger.LogDebug("Finished initiating form {formId}", formId);    
            }

            await _formStorage.Commit();

            return formIds;
        }
    }
}
