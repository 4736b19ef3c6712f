// Written for the build: IndexingController.GetIndexItemFile sends GetItemFile and nothing handled it. The item from
// the read model (refused where the caller may not view its queue), and the requested file of the item (its own file
// where none is named) from the file store, under the file's name.
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetItemFileHandler : IRequestHandler<GetItemFile, TempFileActionResult>
{
    private readonly IndexingReadContext _readModel;
    private readonly IFileStorageRepository _fileRepository;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public GetItemFileHandler(IndexingReadContext readModel, IFileStorageRepository fileRepository, IPermissionsService authz, IPrincipal user)
    {
        _readModel = readModel;
        _fileRepository = fileRepository;
        _authz = authz;
        _user = user;
    }

    public async Task<TempFileActionResult> Handle(GetItemFile request, CancellationToken cancellationToken)
    {
        var item = await _readModel.Items.AsNoTracking().Include(dto => dto.File)
                       .FirstOrDefaultAsync(dto => dto.Id == request.ItemId, cancellationToken)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");

        if (!_authz.Authorize(_user, IndexingResource.ForQueue(item.QueueId), IndexingOperations.Queue.View))
        {
            throw new UnauthorizedAccessException();
        }

        var file = _fileRepository.Get(request.FileId ?? item.File.Id);
        if (file?.Subject == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound, $"File {request.FileId} could not be found");
        }

        return new TempFileActionResult(new StreamTemporaryFile(file.Subject.Open(), file.Subject.Name));
    }
}
