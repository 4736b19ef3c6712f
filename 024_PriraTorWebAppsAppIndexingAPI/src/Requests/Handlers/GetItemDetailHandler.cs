// Written for the build: IndexingController.GetIndexItem sends GetItemDetail and nothing handled it. The item from the
// read model (refused where the caller may not view its queue, as GetItemRequestHandler refuses it) with its file's
// name and metadata from the file store.
using System.Net;
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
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

public class GetItemDetailHandler : IRequestHandler<GetItemDetail, ItemModel>
{
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()).CreateMapper();

    private readonly IndexingReadContext _readModel;
    private readonly IFileStorageRepository _fileRepository;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public GetItemDetailHandler(IndexingReadContext readModel, IFileStorageRepository fileRepository, IPermissionsService authz, IPrincipal user)
    {
        _readModel = readModel;
        _fileRepository = fileRepository;
        _authz = authz;
        _user = user;
    }

    public async Task<ItemModel> Handle(GetItemDetail request, CancellationToken cancellationToken)
    {
        var item = await _readModel.Items.AsNoTracking().Include(dto => dto.File)
                       .FirstOrDefaultAsync(dto => dto.Id == request.ItemId, cancellationToken)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");

        if (!_authz.Authorize(_user, IndexingResource.ForQueue(item.QueueId), IndexingOperations.Queue.View))
        {
            throw new UnauthorizedAccessException();
        }

        var file = _fileRepository.Get(item.File.Id);

        return new ItemModel
        {
            Id = item.Id.ToString(),
            Name = file.Subject?.Name ?? item.Name,
            Metadata = Mapper.Map<IEnumerable<MetadataItemModel>>(file.Metadata).ToArray()
        };
    }
}
