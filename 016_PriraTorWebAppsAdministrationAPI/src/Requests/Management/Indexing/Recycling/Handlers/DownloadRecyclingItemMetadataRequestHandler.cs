// Written for the build: the handler of DownloadRecyclingItemMetadataRequest (not shipped), beside the recycled
// file's download (DownloadRecyclingItemRequestHandler): the file's metadata as JSON, in the keyed form the
// file store keeps it in (081's JsonMetadataTokeniser), named after the file. An unknown file is not found.
using System.Net;
using System.Text;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers;

public class DownloadRecyclingItemMetadataRequestHandler : IRequestHandler<DownloadRecyclingItemMetadataRequest, DownloadRecyclingItemResponse>
{
    private static readonly JsonMetadataTokeniser Tokeniser = new();
    private readonly IFileStorageRepository _fileService;

    public DownloadRecyclingItemMetadataRequestHandler(IFileStorageRepository fileService) => _fileService = fileService;

    public Task<DownloadRecyclingItemResponse> Handle(DownloadRecyclingItemMetadataRequest request, CancellationToken cancellationToken)
    {
        var file = _fileService.Get(request.FileId)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, "File not found");

        var json = Tokeniser.Write(file.Metadata).ToString();
        var name = file.Subject?.Name is { Length: > 0 } subject ? Path.GetFileNameWithoutExtension(subject) : file.Id.ToString();
        return Task.FromResult(new DownloadRecyclingItemResponse
        {
            Name = $"{name}.metadata.json",
            Stream = new MemoryStream(Encoding.UTF8.GetBytes(json))
        });
    }
}
