/*
 * Handles a request to process an indexing item. It checks that the caller may view the item's
 * queue, reads the viewer's include selections from the posted form, merges the posted field
 * values into the stored file's metadata and commits them, then builds a processing payload from
 * that file. After a quota check it sends the processing command through the mediator. It then
 * polls the read model until the processor has left the pending state and the item has stopped
 * processing or moved queue, giving up quietly after 30 seconds. The file must be updated before
 * the payload is built, because the payload carries that file's merged metadata and its attachment
 * and artefact lists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Domain.Commands.DocumentSet;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Metadata;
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
using Newtonsoft.Json;
using Polly;
using Polly.Timeout;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
    internal class ProcessItemHandler : AsyncRequestHandler<ProcessItem>
    {
        private readonly IFileStorageRepository _fileRepository;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ILogger<ProcessItemHandler> _logger;
        private readonly IPageManagementService _management;
        private readonly IMediator _mediator;
        private readonly MvcFormFieldCollectionProxy.Factory _mvcFormFieldCollectionProxy;
        private readonly IPermissionsService _permissions;
        private readonly IQuotaFacade _quotaFacade;
        private readonly IndexingReadContext _readModel;
        private readonly IFieldResultConverter _resultConverter;
        private readonly IPrincipal _user;

        public ProcessItemHandler(IPageManagementService management, MvcFormFieldCollectionProxy.Factory mvcFormFieldCollectionProxy,
            IFieldResultConverter resultConverter, IFileStorageRepository fileRepository,
            IndexingReadContext readModel, IPermissionsService permissions, IMediator mediator, IQuotaFacade quotaFacade,
            ILogger<ProcessItemHandler> logger, IPrincipal user, IHttpContextAccessor httpContextAccessor)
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
            _httpContextAccessor = httpContextAccessor;
        }

        protected override async Task Handle(ProcessItem message, CancellationToken ct)
        {
            // The authorization check runs before anything else, so a caller without view rights
            // gets a queue-not-found error before the form is parsed or any file is written.
            await guard(message);

            var viewerData = extractViewerData(message);

            var itemId = message.ItemId;
            var item = await getItem(itemId);

            // Metadata is merged and committed here, before the quota check, so a request later
            // refused for quota still leaves the merged metadata saved.
            var file = await updateFile(message, ct, item);

            var payload = createPayload(message, file, viewerData, item);

            await checkQuota(payload, item.Id);

            _logger.LogDebug("Dispatching domain command to start processing");
            // The command returns the id of the processor that the wait below polls the read model
            // for.
            var processId = await _mediator.Send(new ProcessItemCommand(itemId, payload), ct);

            // The queue id read before processing is passed in, so an item that moves to another
            // queue counts as finished.
            await completedProcessing(processId, item.Queue.Id, ct);
        }

        private async Task checkQuota(ProcessPayload payload, Guid itemId)
        {
            var canProcess = await _quotaFacade.CanProcess(itemId, payload.ActionId);

            if (!canProcess)
            {
                // A refused quota becomes an HTTP 402 Payment Required response with no body.
                throw new HttpResponseException(HttpStatusCode.PaymentRequired, null);
            }
        }

        private ProcessPayload createPayload(ProcessItem message, IFile file, ViewerDataModel viewerData, ItemDto item)
        {
            // Subject is true only when the viewer's include list has an entry whose id parses to
            // the item id and that entry is marked Included; with no such entry it is false.
            // Attachments and artefacts are inner-joined on id, so only files that appear in both
            // lists are kept. For example, attachments A and B with include entries A(true) and
            // C(false) give {A: true}. Duplicate include ids for one file make ToDictionary throw.
            var payload = new ProcessPayload
            {
                Metadata = file.Metadata,
                ActionId = message.Action,
                User = _user.Identity?.Name,
                SessionId = _httpContextAccessor.HttpContext.GetSessionId(),
                FileSelection = new FileSelection
                {
                    Subject = viewerData.Include.FirstOrDefault(m => Guid.Parse(m.Id) == item.Id)?.Included ?? false,
                    Attachments = file.Attachments.Join(viewerData.Include,
                            attachment => attachment.Info.Id,
                            model => model.Id,
                            (attachment, model) => model)
                        .ToDictionary(m => m.Id, m => m.Included),
                    Artefacts = file.Artefacts.Join(viewerData.Include,
                            artefact => artefact.Info.Id,
                            model => model.Id,
                            (artefact, model) => model)
                        .ToDictionary(m => m.Id, m => m.Included)
                }
            };
            return payload;
        }

        [Obsolete("Updating of file data performed by processing execution")]
        private async Task<IFile> updateFile(ProcessItem message, CancellationToken ct, ItemDto item)
        {
            var file = _fileRepository.Get(item.File.Id);

            var destinationMetadata = file.Metadata;
            var metadata = await getMetadata(message.FormCollection, item, ct);
            // Merge changes the file's own metadata collection in place, so the returned file
            // already holds the merged values that the payload copies.
            destinationMetadata.Merge(metadata);

            await _fileRepository.Commit();
            return file;
        }

        private static ViewerDataModel extractViewerData(ProcessItem message)
        {
            // The 'data.viewer' form field holds JSON, and its Include list drives the file
            // selection in the payload.
            return JsonConvert.DeserializeObject<ViewerDataModel>(message.FormCollection["data.viewer"]);
        }

        private async Task<ItemDto> getItem(Guid itemId)
        {
            var item = await _readModel.Items
                .Include(i => i.File)
                .Include(i => i.Queue)
                .FirstOrDefaultAsync(dto => dto.Id == itemId);
            // A missing item raises an InvalidOperationException with no message.
            return item ?? throw new InvalidOperationException();
        }

        private async Task guard(ProcessItem message)
        {
            var item = await _readModel.Items
                .Include(dto => dto.Queue)
                .FirstOrDefaultAsync(dto => dto.Id == message.ItemId);

            var processorQueue = item.Queue.Id;

            // A caller who is not authorized gets the same not-found exception as for a missing
            // queue, so the response does not tell the two cases apart.
            if (!_permissions.Authorize(_user, IndexingResource.ForQueue(processorQueue),
                "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                throw new QueueNotFoundException(processorQueue);
            }
        }

        private async Task completedProcessing(Guid processorId, Guid currentQueueId, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Waiting for item processing item to finish executing");

            try
            {
                var stopwatch = Stopwatch.StartNew();

                // The check is retried every 100 ms while it returns false, for up to 30 seconds.
                // AsNoTracking makes each poll read current database values instead of entities
                // the context already tracks.
                await PollyHelpers.PollWithTimeout(
                    async token =>
                    {
                        var processor = await _readModel.Processors
                            .AsNoTracking()
                            .Include(dto => dto.Item)
                            .ThenInclude(dto => dto.Queue)
                            .FirstOrDefaultAsync(p => p.Id == processorId, token);

                        return isReady(processor, currentQueueId);
                    },
                    b => !b,
                    TimeSpan.FromSeconds(30), 
                    i => TimeSpan.FromMilliseconds(100),
                    cancellationToken);

                stopwatch.Stop();

                _logger.LogDebug("Wait for item processing state change complete. Took {time}", stopwatch.Elapsed);
            }
            catch (TimeoutRejectedException)
            {
                _logger.LogWarning("Waiting for item process state timed out");
            }
        }

        /// <summary>
        /// For example, a running processor whose item is still Processing in the same queue gives
        /// false, so polling goes on. If the item is routed to another queue while still
        /// Processing, the result is true.
        /// </summary>
        private bool isReady(ProcessorDto processor, Guid currentQueue)
        {
            if (processor == null)
            {
                _logger.LogDebug("Processor not present in read model yet");
                return false;
            }

            if (processor.Status == ProcessorStatus.Pending)
            {
                _logger.LogDebug("Processor currently pending, and not yet dequeued");
                return false;
            }

            return processor.Item.Status != PriraTor.WebApps.Indexing.ReadModel.Status.Processing ||
                   processor.Item.Queue.Id != currentQueue;
        }

        private async Task<IMetadataCollection> getMetadata(IFormCollection messageFormCollection, ItemDto item,
            CancellationToken ct)
        {
            // First throws when no indexing page lists the item's queue type.
            var page = _management.GetPages()
                .OfType<IIndexingPage>()
                .First(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId));

            // Disabled fields are left out of both the form proxy and the parsing of results.
            var fields = page.Fields
                .Where(f => !f.Disabled);

            var fieldSet = _mvcFormFieldCollectionProxy(messageFormCollection, fields);

            var metadata = await _resultConverter.ParseFieldResults(fieldSet, fields, ct);

            // The legacy entries are added after the parsed field results, into the same
            // collection.
            legacyMetadata(messageFormCollection, metadata);

            return metadata;
        }

        private static void legacyMetadata(IFormCollection messageFormCollection, IMetadataCollection metadata)
        {
            // Four fixed keys are copied straight from raw form values, with no field definition
            // or parsing behind them.
            metadata.Add(new SingleMetadataItem("route.comments", null)
            { 
                Value = messageFormCollection["routeComments"]
            });

            metadata.Add(new SingleMetadataItem("route.targetQueue", null)
            {
                Value = messageFormCollection["routeTargetQueue"]
            });

            metadata.Add(new SingleMetadataItem("reject.comments", null)
            {
                Value = messageFormCollection["rejectComments"]
            });

            metadata.Add(new SingleMetadataItem("moveFileField", null)
            {
                Value = messageFormCollection["moveFileField"]
            });
        }
    }
}
