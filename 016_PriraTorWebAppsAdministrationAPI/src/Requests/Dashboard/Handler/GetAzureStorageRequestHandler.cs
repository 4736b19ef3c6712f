/*
 * Answers GetAzureStorageRequest by reading storage details from AzureBlobInfoService and
 * converting the AzureStorageInfo result into an AzureStatusModel through AutoMapper.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard.Handler;

public class GetAzureStorageRequestHandler : IRequestHandler<GetAzureStorageRequest, AzureStatusModel>
{
    private readonly AzureBlobInfoService _azureBlobInfoService;
    /// <summary>
    /// Each handler instance builds its own mapper configuration. ReverseMap lets it map
    /// AzureStorageInfo to AzureStatusModel, the direction Handle uses, by matching property names.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(cfg => cfg.CreateMap<AzureStatusModel, AzureStorageInfo>().ReverseMap()).CreateMapper();

    public GetAzureStorageRequestHandler(AzureBlobInfoService azureBlobInfoService)
    {
        _azureBlobInfoService = azureBlobInfoService;
    }

    public async Task<AzureStatusModel> Handle(GetAzureStorageRequest request, CancellationToken cancellationToken)
    {
        var storageInfo = await _azureBlobInfoService.GetInfo();

        return _mapper.Map<AzureStatusModel>(storageInfo);
    }
}
