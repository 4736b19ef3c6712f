/*
 * Runs one action over a batch of items from one queue by sending one ProcessItemV2Command per
 * item through MediatR. Handle first rejects the whole batch with guard, when the items do not all
 * sit in the requested queue, and with guardAction, when the action is unknown or not permitted.
 * It then builds the shared metadata once and loads all items with their files. For each item it
 * clones that metadata, adds the file's metadata and sends the command with the session id and
 * frontend data. Failures inside that loop are caught per item, so the result maps each processed
 * id to its new id or null.
 */
using System;
using System.Collections.Generic;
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
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests;
/// <summary>
/// Carries the target queue and a payload listing item ids plus the action (id, metadata, frontend
/// results) to apply to each item.
/// </summary>
public class BulkProcessItems : IRequest<Dictionary<Guid, Guid?>>
{
    public Guid QueueId { get; }
    public BulkProcessItemsRequest Payload { get; }

    public BulkProcessItems(Guid queueId, BulkProcessItemsRequest payload)
    {
        QueueId = queueId;
        Payload = payload;
    }
}

public class BulkProcessItemsHandler : IRequestHandler<BulkProcessItems, Dictionary<Guid, Guid?>>
{
    private readonly IndexingReadContext _read;
    private readonly IMediator _mediator;
    private readonly IPrincipal _user;
    private readonly IPageManagementService _management;
    private readonly IPermissionsService _authz;
    private readonly ICustomActionPermissionService _customActionPermissions;
    private readonly IFileStorageRepository _fileStorage;
    /// <summary>
    /// Static, so it is built once and shared by every handler instance; MetadataProfile supplies
    /// the mappings into IMetadataCollection.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();
    private readonly ISessionAccessor _session;

    private static IMapper createMapper()
    {
        var configuration = new MapperConfiguration(expression =>
        {
            expression.AddProfile<MetadataProfile>();
        });
        return configuration.CreateMapper();
    }

    public BulkProcessItemsHandler(IndexingReadContext read, IMediator mediator, IPrincipal user,
        IPageManagementService management, IPermissionsService authz,
        ICustomActionPermissionService customActionPermissions, IFileStorageRepository fileStorage,
        ISessionAccessor session)
    {
        _read = read;
        _mediator = mediator;
        _user = user;
        _management = management;
        _authz = authz;
        _customActionPermissions = customActionPermissions;
        _fileStorage = fileStorage;
        _session = session;
    }

    public async Task<Dictionary<Guid, Guid?>> Handle(BulkProcessItems request, CancellationToken cancellationToken)
    {
        // Both checks throw before any command is sent, so a wrong queue or action fails the
        // request as a whole rather than marking items failed.
        await guard(request);

        guardAction(request.QueueId, request.Payload.Action.Id);

        var failed = new List<Guid>();
        var success = new Dictionary<Guid, Guid>();
        var actionId = request.Payload.Action.Id;
        var metadataCollection = getMetadata(request.Payload);

        var itemDtos = await _read.Items
            .AsNoTracking()
            .Include(y => y.File)
            .Where(item => request.Payload.Items.Contains(item.Id))
            .ToListAsync(cancellationToken);
        foreach (var itemId in request.Payload.Items)
        {
            // An id with no matching row yields null here; reading itemDto.File then throws inside
            // the try, so that id ends up in failed.
            var itemDto = itemDtos.FirstOrDefault(y => y.Id == itemId);
            try
            {
                // getFileMetadata returns null when the store has no such file, and ToList on null
                // throws, which again marks only this item failed.
                var fileMetadata = getFileMetadata(itemDto.File.Id);
                // A fresh clone per item keeps one item's file metadata out of the next item's
                // command.
                var requestMetadata = metadataCollection.CloneDeep();
                fileMetadata.ToList().ForEach(metadata => requestMetadata.Add(metadata));
                // getFrontendData runs per item from the same payload, so an unsupported frontend
                // result type throws for every item and each one is marked failed.
                var processedItemId = await _mediator.Send(new ProcessItemV2Command(itemId, actionId,
                    IdentityHelper.GetUserId(_user), requestMetadata, null)
                {
                    SessionId = getSessionId(),
                    Frontends = getFrontendData(request.Payload.Action.Frontend)
                }, cancellationToken);
                success.Add(itemId, processedItemId);
            }
            catch (Exception)
            {
                failed.Add(itemId);
            }
        }

        // Failed ids come first with null values, then successes. Ids in Payload.Items must be
        // distinct: a repeated id succeeds once, fails on success.Add the second time, and then
        // sits in both lists, making this ToDictionary throw.
        return failed.ToDictionary(guid => guid, guid => (Guid?)null)
            .Concat(success.ToDictionary(pair => pair.Key, pair => (Guid?)pair.Value))
            .ToDictionary(pair => pair.Key, pair => pair.Value);
    }

    private IReadOnlyMetadataCollection getFileMetadata(Guid fileId)
    {
        var file = _fileStorage.Get(fileId);
        return file?.Metadata;
    }


    /// <summary>
    /// Each result becomes one object metadata item keyed by the result's id. Capture metadata is
    /// mapped and wrapped, queue selections and confirmations become fixed named fields, attachment
    /// selections add nothing, and any other type throws. A null array gives an empty collection.
    /// </summary>
    private IMetadataCollection getFrontendData(FrontendResult[] results)
    {
        var collection = new MetadataCollection();
        foreach (var result in results ?? Enumerable.Empty<FrontendResult>())
        {
            switch (result)
            {
                case CaptureFrontendResult capture:
                    collection.Add(Mapper.Map<IMetadataCollection>(capture.Metadata).ToObject(capture.Id.ToString()));
                    break;
                case QueueSelectionFrontendResult queue:
                    collection.Add(new ObjectMetadataItem(queue.Id.ToString())
                    {
                        new SingleMetadataItem("pageId", queue.PageId),
                        new SingleMetadataItem("pageName", queue.PageName),
                        new SingleMetadataItem("queueId", queue.QueueId?.ToString()),
                        new SingleMetadataItem("queueName", queue.QueueName),
                        new SingleMetadataItem("queueTypeId", queue.QueueTypeId?.ToString()),
                        new SingleMetadataItem("queueTypeName", queue.QueueTypeName),
                        new SingleMetadataItem("queueTypeType", queue.QueueTypeType)
                    });
                    break;
                case ConfirmationFrontendResult confirm:
                    collection.Add(new ObjectMetadataItem(confirm.Id.ToString())
                    {
                        new SingleMetadataItem("accepted", confirm.Accepted?.ToString())
                    });
                    break;
                case AttachmentSelectionFrontendResult _:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result));
            }
        }

        return collection;
    }

    /// <summary>
    /// Returns null when there is no session, no token, or a token that does not parse as a Guid.
    /// </summary>
    private Guid? getSessionId()
    {
        var session = _session.Session?.Token;
        if (session == null)
        {
            return null;
        }

        if (Guid.TryParse(session, out var id))
        {
            return id;
        }

        return null;
    }

    /// <summary>
    /// Base metadata shared by all items: the action's mapped metadata, or an empty collection,
    /// plus one sourceItemId entry per merge frontend result.
    /// </summary>
    private IMetadataCollection getMetadata(BulkProcessItemsRequest request)
    {
        if (request == null)
        {
            return null;
        }

        var collection = request.Action.Metadata != null
            ? Mapper.Map<IMetadataCollection>(request.Action.Metadata)
            : new MetadataCollection();

        foreach (var result in request.Action.Frontend ?? Enumerable.Empty<FrontendResult>())
        {
            if (result is MergeDocumentFrontendResult merge)
            {
                collection.Add(new SingleMetadataItem("sourceItemId")
                {
                    Value = merge.MasterItemId
                });
            }
        }

        return collection;
    }

    /// <summary>
    /// First throws InvalidOperationException when no indexing page lists the action, and a false
    /// permission result throws the same exception type.
    /// </summary>
    private void guardAction(Guid queueId, Guid actionId)
    {
        var indexing = _management.GetPages().OfType<IIndexingPage>().First(p => p.Actions.Any(a => a.Id == actionId));
        var action = indexing.Actions.FirstOrDefault(y => y.Id == actionId);
        if (action == null)
        {
            throw new KeyNotFoundException($"unable to find action with action id {actionId}");
        }

        var ok = _customActionPermissions.GuardAction(action, indexing.Id, queueId, true);
        if (!ok)
        {
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Collects the distinct queue ids of the requested items that exist. Items in queues A and A
    /// give [A], which passes only if QueueId is A. Items in A and B give two ids, and ids that
    /// match no rows give none; both cases end in BadRequest.
    /// </summary>
    private async Task guard(BulkProcessItems request)
    {
        var queues = await _read.Items
            .AsNoTracking()
            .Where(dto => request.Payload.Items.Contains(dto.Id))
            .Select(dto => dto.Queue.Id)
            .Distinct()
            .ToListAsync();

        if (queues.Count != 1)
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest,
                "Items must all belong to the same queue");
        }

        if (queues.Any(q => q != request.QueueId))
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest,
                "Some items do not belong to queue as requested");
        }
    }
}
