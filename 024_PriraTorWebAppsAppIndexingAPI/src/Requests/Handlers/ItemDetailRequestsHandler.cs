// Written for the build: IndexingController sends GetItemDetail (GetIndexItem), GetItemFile (GetIndexItemFile) and
// GetItemHistoryRequest (GetItemHistory), and nothing handled them. Each takes the item from the read model (refused
// where the caller may not view its queue, as GetItemRequestHandler refuses it) and answers from the file store: the
// item with its file's name and metadata; the requested file of the item (its own file where none is named) under the
// file's name; the file's history, decorated by HistoryDecorator as the queue's item list decorates it, and metadata.
using System.Net;
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing.API.Helpers;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class ItemDetailRequestsHandler : IRequestHandler<GetItemDetail, ItemModel>, IRequestHandler<GetItemFile, TempFileActionResult>,
    IRequestHandler<GetItemHistoryRequest, GetItemHistoryResponse>
{
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()).CreateMapper();

    private readonly IndexingReadContext _readModel;
    private readonly IFileStorageRepository _fileRepository;
    private readonly HistoryDecorator _historyDecorator;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public ItemDetailRequestsHandler(IndexingReadContext readModel, IFileStorageRepository fileRepository, HistoryDecorator historyDecorator,
        IPermissionsService authz, IPrincipal user)
    {
        _readModel = readModel;
        _fileRepository = fileRepository;
        _historyDecorator = historyDecorator;
        _authz = authz;
        _user = user;
    }

    public async Task<ItemModel> Handle(GetItemDetail request, CancellationToken cancellationToken)
    {
        var item = await viewableItem(request.ItemId, cancellationToken);
        var file = _fileRepository.Get(item.File.Id);

        return new ItemModel
        {
            Id = item.Id.ToString(),
            Name = file.Subject?.Name ?? item.Name,
            Metadata = Mapper.Map<IEnumerable<MetadataItemModel>>(file.Metadata).ToArray()
        };
    }

    public async Task<TempFileActionResult> Handle(GetItemFile request, CancellationToken cancellationToken)
    {
        var item = await viewableItem(request.ItemId, cancellationToken);
        var file = _fileRepository.Get(request.FileId ?? item.File.Id);
        if (file?.Subject == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound, $"File {request.FileId} could not be found");
        }

        return new TempFileActionResult(new StreamTemporaryFile(file.Subject.Open(), file.Subject.Name));
    }

    public async Task<GetItemHistoryResponse> Handle(GetItemHistoryRequest request, CancellationToken cancellationToken)
    {
        var item = await viewableItem(request.ItemId, cancellationToken);
        var file = (await _fileRepository.Get(new[] { item.File.Id }, FileDetailInclusions.All, cancellationToken)).Single();

        return new GetItemHistoryResponse
        {
            ItemId = item.Id,
            Events = await _historyDecorator.GetDecoratedEvents(file),
            Metadata = Mapper.Map<IEnumerable<MetadataItemModel>>(file.Metadata).ToArray()
        };
    }

    private async Task<ItemDto> viewableItem(Guid itemId, CancellationToken cancellationToken)
    {
        var item = await _readModel.Items.AsNoTracking().Include(dto => dto.File)
                       .FirstOrDefaultAsync(dto => dto.Id == itemId, cancellationToken)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, $"Item {itemId} could not be found");

        if (!_authz.Authorize(_user, IndexingResource.ForQueue(item.QueueId), IndexingOperations.Queue.View))
        {
            throw new UnauthorizedAccessException();
        }

        return item;
    }
}
