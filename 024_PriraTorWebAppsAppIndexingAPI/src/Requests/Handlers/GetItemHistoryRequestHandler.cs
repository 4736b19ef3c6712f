// Written for the build: IndexingController.GetItemHistory sends GetItemHistoryRequest and nothing handled it. The
// item from the read model (refused where the caller may not view its queue), its file's history from the file store,
// decorated by HistoryDecorator as the queue's item list decorates it, and the file's metadata.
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
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetItemHistoryRequestHandler : IRequestHandler<GetItemHistoryRequest, GetItemHistoryResponse>
{
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()).CreateMapper();

    private readonly IndexingReadContext _readModel;
    private readonly IFileStorageRepository _fileRepository;
    private readonly HistoryDecorator _historyDecorator;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public GetItemHistoryRequestHandler(IndexingReadContext readModel, IFileStorageRepository fileRepository, HistoryDecorator historyDecorator,
        IPermissionsService authz, IPrincipal user)
    {
        _readModel = readModel;
        _fileRepository = fileRepository;
        _historyDecorator = historyDecorator;
        _authz = authz;
        _user = user;
    }

    public async Task<GetItemHistoryResponse> Handle(GetItemHistoryRequest request, CancellationToken cancellationToken)
    {
        var item = await _readModel.Items.AsNoTracking().Include(dto => dto.File)
                       .FirstOrDefaultAsync(dto => dto.Id == request.ItemId, cancellationToken)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");

        if (!_authz.Authorize(_user, IndexingResource.ForQueue(item.QueueId), IndexingOperations.Queue.View))
        {
            throw new UnauthorizedAccessException();
        }

        var file = (await _fileRepository.Get(new[] { item.File.Id }, FileDetailInclusions.All, cancellationToken)).Single();

        return new GetItemHistoryResponse
        {
            ItemId = item.Id,
            Events = await _historyDecorator.GetDecoratedEvents(file),
            Metadata = Mapper.Map<IEnumerable<MetadataItemModel>>(file.Metadata).ToArray()
        };
    }
}
