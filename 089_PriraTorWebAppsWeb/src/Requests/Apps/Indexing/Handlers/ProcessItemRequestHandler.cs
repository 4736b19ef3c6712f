/*
 * Starts processing of one indexing item with an action the client picked. Handle checks that the
 * user may view the item's queue, reads the viewer selection and the action payload from the
 * posted form, and loads the item with its file and queue. It then turns the page's enabled fields
 * into metadata, checks quota and the action permission, and sends a ProcessItemV2Command through
 * the mediator. It polls the read model for up to 30 seconds until the new processor row appears,
 * then returns the action and processor ids. The indexing page is chosen by matching the item's
 * queue type, both for field parsing and for the action guard.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Polly;
using Polly.Timeout;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
    /// <summary>
    /// Request handler for ProcessItemRequest; every collaborator is injected except the AutoMapper
    /// instance.
    /// </summary>
    internal class ProcessItemRequestHandler : IRequestHandler<ProcessItemRequest, ProcessModel>
    {
        private readonly IFileStorageRepository _fileRepository;
        private readonly ILogger<ProcessItemRequestHandler> _logger;
        private readonly IPageManagementService _management;
        private readonly IMediator _mediator;
        private readonly MvcFormFieldCollectionProxy.Factory _mvcFormFieldCollectionProxy;
        private readonly IPermissionsService _permissions;
        private readonly IQuotaFacade _quotaFacade;
        private readonly IndexingReadContext _readModel;
        private readonly IFieldResultConverter _resultConverter;
        private readonly IPrincipal _user;
        private readonly ISessionAccessor _session;
        private readonly IPermissionsService _authz;
        private readonly ICustomActionPermissionService _customActionPermissions;

        /// <summary>
        /// Built once per handler instance with only MetadataProfile; it is used only to map
        /// capture frontend metadata in getFrontendData.
        /// </summary>
        private readonly IMapper _mapper = new MapperConfiguration(expression => { expression.AddProfile<MetadataProfile>(); })
            .CreateMapper();

        public ProcessItemRequestHandler(IPageManagementService management, MvcFormFieldCollectionProxy.Factory mvcFormFieldCollectionProxy, IFieldResultConverter resultConverter,
            IFileStorageRepository fileRepository, IndexingReadContext readModel, IPermissionsService permissions, IMediator mediator, IQuotaFacade quotaFacade, ILogger<ProcessItemRequestHandler> logger, IPrincipal user, ISessionAccessor session, IPermissionsService authz, ICustomActionPermissionService customActionPermissions)
        {
            _management = management;
            _mvcFormFieldCollectionProxy = mvcFormFieldCollectionProxy;
            _resultConverter = resultConverter;
            _fileRepository = fileRepository;
            _readModel = readModel;
            _permissions = permissions;
            _mediator = mediator;
            _quotaFacade = quotaFacade;
            _logger = logger;
            _user = user;
            _session = session;
            _authz = authz;
            _customActionPermissions = customActionPermissions;
        }

        public async Task<ProcessModel> Handle(ProcessItemRequest message, CancellationToken cancellationToken)
        {
            // The queue view check runs before any form data is parsed, so a user without access
            // gets QueueNotFoundException even when the form is malformed.
            await guard(message);

            // A malformed "data.viewer" value fails here, inside JsonConvert, before the item is
            // loaded.
            var viewerData = extractViewerData(message);
            var itemId = message.ItemId;

            var item = await getItem(itemId);

            var file = _fileRepository.Get(item.File.Id);

            var metadata = await getMetadata(message.FormCollection, item, cancellationToken);

            var actionPayload = getProcessingPayload(message);

            // Quota is checked before the action permission, so a user over quota gets 402 Payment
            // Required even for an action they may not run.
            await checkQuota(actionPayload.Id, item.Id);

            _logger.LogDebug("Dispatching domain command to start processing");

            guardAction(item, actionPayload.Id);
            
            // The command carries the acting user id, the parsed metadata, the chosen subject,
            // attachments and artefacts, an optional session id and the frontend results, and the
            // mediator returns the new processor id.
            var processorId = await _mediator.Send(
                new ProcessItemV2Command(itemId, actionPayload.Id, IdentityHelper.GetUserId(_user), metadata, getFileSelection(file, viewerData, item))
                {
                    SessionId = getSessionId(),

                    Frontends = getFrontendData(actionPayload.Frontend),
                }, cancellationToken);

            // Returns whether or not the processor appeared; a timeout is only logged, so the
            // client can get a processor id the read model does not show yet.
            await processorCreated(processorId, cancellationToken);

            return new ProcessModel
            {
                ActionId = actionPayload.Id,
                ProcessorId = processorId
            };
        }

        /// <summary>
        /// Each frontend result becomes one metadata item named by the result's Id string; any
        /// result subtype not listed below throws ArgumentOutOfRangeException.
        /// </summary>
        private IMetadataCollection getFrontendData(FrontendResult[] results)
        {
            var result = new MetadataCollection();
            foreach (var r in results)
            {
                switch (r)
                {
                    case CaptureFrontendResult capture:
                        // The capture metadata is mapped into a collection and then wrapped as one
                        // object item named by the capture id.
                        result.Add(_mapper.Map<IMetadataCollection>(capture.Metadata).ToObject(capture.Id.ToString()));
                        break;
                    case QueueSelectionFrontendResult queueSelection:
                        result.Add(new ObjectMetadataItem(queueSelection.Id.ToString())
                        {
                            new SingleMetadataItem("pageId", queueSelection.PageId, null),
                            new SingleMetadataItem("pageName", queueSelection.PageName, null),
                            new SingleMetadataItem("queueId", queueSelection.QueueId?.ToString()),
                            new SingleMetadataItem("queueName", queueSelection.QueueName),
                            new SingleMetadataItem("queueTypeId", queueSelection.QueueTypeId?.ToString()),
                            new SingleMetadataItem("queueTypeName", queueSelection.QueueTypeName),
                            new SingleMetadataItem("queueTypeType", queueSelection.QueueTypeType),
                        });
                        break;
                    // Accepted is nullable, so an unanswered confirmation stores a null "accepted"
                    // value rather than "False".
                    case ConfirmationFrontendResult confirm:
                        result.Add(new ObjectMetadataItem(confirm.Id.ToString())
                        {
                            new SingleMetadataItem("accepted", confirm.Accepted?.ToString())
                        });
                        break;
                    case AttachmentSelectionFrontendResult attach:
                        // Selected values are joined with ";", so Values ["a", "b"] become the
                        // single string "a;b".
                        result.Add(new SingleMetadataItem(attach.Id.ToString(), string.Join(";", attach.Values)));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(result));
                }
            }
            return result;
        }

        /// <summary>
        /// The form must hold exactly one "actionPayload" value; a missing key or several values
        /// give 400 Bad Request.
        /// </summary>
        private ActionPayload getProcessingPayload(ProcessItemRequest message)
        {
            if (!message.FormCollection.TryGetValue("actionPayload", out StringValues rawJson))
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest, "Require action payload. None found");
            }

            if (rawJson.Count != 1)
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest, "Too many action payloads found");
            }

            try
            {
                return JsonConvert.DeserializeObject<ActionPayload>(rawJson[0]);
            }
            catch (Exception ex)
            {
                // Any deserialization error is logged and replaced by 400 Bad Request, so the
                // client never sees the JSON exception.
                _logger.LogWarning(ex, "Received bad action payload from client");
                throw new HttpResponseException(HttpStatusCode.BadRequest, "Action payload is malformed, or incomplete");
            }
        }

        private void guardAction(ItemDto item, Guid actionId)
        {
            // First throws InvalidOperationException when no indexing page owns the item's queue
            // type.
            var page = _management.GetPages().OfType<IIndexingPage>()
                .First(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId));

            var action = page.Actions.FirstOrDefault(y => y.Id == actionId);

            if (action is null)
            {
                // An action id that the page does not define fails here before any permission
                // check.
                throw new KeyNotFoundException($"unable to find action with action id {actionId}");
            }

            var allow = _customActionPermissions.GuardAction(action, page.Id, item.QueueId, false);
            if (!allow)
            {
                // A denied custom action throws InvalidOperationException with no message.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gives null both when there is no session token and when the token is not a GUID; default
        /// for Guid? is also null.
        /// </summary>
        private Guid? getSessionId()
        {
            var token = _session.Session?.Token;
            if (token == null)
            {
                return default;
            }

            if (!Guid.TryParse(token, out var result))
            {
                return null;
            }

            return result;
        }

        private async Task checkQuota(Guid actionId, Guid itemId)
        {
            var canProcess = await _quotaFacade.CanProcess(itemId, actionId);
            if (!canProcess)
            {
                throw new HttpResponseException(HttpStatusCode.PaymentRequired, null);
            }
        }

        /// <summary>
        /// Subject is true only when an include entry has the file's id and Included is true.
        /// Guid.Parse runs on each entry until a match, so a non-GUID id ahead of it throws
        /// FormatException.
        /// </summary>
        private static FileSelection getFileSelection(IFile file, ViewerDataModel viewerData, ItemDto item)
        {
            return new FileSelection
            {
                Subject = viewerData.Include.FirstOrDefault(m => Guid.Parse(m.Id) == item.File.Id)?.Included == true,
                Attachments = file.Attachments.Join(viewerData.Include, attachment => attachment.Info.Id, model => model.Id,
                        (attachment, model) => model)
                    .ToDictionary(m => m.Id, m => m.Included),
                Artefacts = file.Artefacts.Join(viewerData.Include, artefact => artefact.Info.Id, model => model.Id,
                        (artefact, model) => model)
                    .ToDictionary(m => m.Id, m => m.Included)
            };
        }

        /// <summary>
        /// Reads the viewer's include selections posted in the "data.viewer" form field.
        /// </summary>
        private static ViewerDataModel extractViewerData(ProcessItemRequest message)
        {
            return JsonConvert.DeserializeObject<ViewerDataModel>(message.FormCollection["data.viewer"]);
        }

        private async Task<ItemDto> getItem(Guid itemId)
        {
            // File and Queue are eager loaded because Handle reads item.File.Id and guardAction
            // and getMetadata read item.Queue.TypeId.
            var item = await _readModel.Items
                .Include(i => i.File)
                .Include(i => i.Queue)
                .FirstOrDefaultAsync(dto => dto.Id == itemId);
            return item ?? throw new InvalidOperationException();
        }

        private async Task guard(ProcessItemRequest message)
        {
            var item = await _readModel.Items.Include(dto => dto.Queue)
                .FirstOrDefaultAsync(dto => dto.Id == message.ItemId);

            var queueId = item.Queue.Id;

            // The user needs the queue's view operation; a refusal is reported as
            // QueueNotFoundException, so a denied user cannot tell the queue apart from one that
            // does not exist.
            var permitted = _permissions.Authorize(_user, IndexingResource.ForQueue(queueId), "http://webapps.prirator.com/authorization/operations/indexing/queue#view");
            if (!permitted)
            {
                throw new QueueNotFoundException(queueId);
            }
        }

        /// <summary>
        /// The command only returns an id, and the processor row may appear in the read model
        /// later, so this waits until a row with that id exists.
        /// </summary>
        private async Task processorCreated(Guid processorId, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Waiting for item processing item to finish executing");
            try
            {
                var stopwatch = Stopwatch.StartNew();
                // The 30 second timeout wraps an endless retry and passes its token into the
                // retry. This ends the loop with TimeoutRejectedException, while cancellation by
                // the caller still propagates.
                await Policy.TimeoutAsync(TimeSpan.FromSeconds(30))
                    .ExecuteAsync(async timeoutCancellation =>
                    {
                        await Policy.HandleResult<bool>(ready => ready == false)
                            .WaitAndRetryForeverAsync(i => TimeSpan.FromMilliseconds(100 * i))
                            .ExecuteAsync(async retryCancellation =>
                            {
                                // AsNoTracking and AnyAsync only test whether the row exists on
                                // each poll; a false result triggers the next retry.
                                var ready = await _readModel.ProcessorsV2
                                    .AsNoTracking()
                                    .AnyAsync(dto => dto.Id == processorId, retryCancellation);
                                return ready;
                            }, timeoutCancellation);
                    }, cancellationToken);
                stopwatch.Stop();
                _logger.LogDebug("Wait for item processing state change complete. Took {time}", stopwatch.Elapsed);
            }
            catch (TimeoutRejectedException)
            {
                // A timeout is swallowed, so Handle continues and returns the processor id anyway.
                _logger.LogWarning("Waiting for item process state timed out");
            }
        }

        private async Task<IMetadataCollection> getMetadata(IFormCollection messageFormCollection, ItemDto item, CancellationToken ct)
        {
            // Uses the same queue-type lookup as guardAction, so both see the same page.
            var page = _management.GetPages().OfType<IIndexingPage>()
                .First(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId));

            // Disabled fields are dropped before parsing, so their posted values never reach the
            // metadata.
            var fields = page.Fields.Where(f => !f.Disabled).ToList();

            // The factory adapts the raw form to the enabled field list, and the converter turns
            // those field results into the metadata collection sent with the command.
            var formCollectionProxy = _mvcFormFieldCollectionProxy(messageFormCollection, fields);
            var metadataCollection = await _resultConverter.ParseFieldResults(formCollectionProxy, fields, ct);
            return metadataCollection;
        }
    }
}
