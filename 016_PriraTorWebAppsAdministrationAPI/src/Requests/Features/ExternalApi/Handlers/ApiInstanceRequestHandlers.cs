// Written for the build: the handlers of the external API instance list, read and create requests (not
// shipped), over the stored endpoint instances, as the update handler beside them. Secret setting values are
// not sent back.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi.Handlers;

/// <summary>
/// Instances marked Deleted stay in the repository but are hidden from every handler here, so they
/// read as not found.
/// </summary>
internal class ApiInstanceRequestHandlers :
    IRequestHandler<GetApiInstancesRequest, ApiInstanceSummaryModel[]>,
    IRequestHandler<GetApiInstanceRequest, ApiInstanceConfigurationModel>,
    IRequestHandler<CreateApiInstanceRequest, ApiInstanceConfigurationModel>
{
    private readonly IExternalApiEndpointService _endpointService;
    private readonly IExternalApiEndpointInstanceRepository _instances;

    public ApiInstanceRequestHandlers(IExternalApiEndpointService endpointService, IExternalApiEndpointInstanceRepository instances)
    {
        _endpointService = endpointService;
        _instances = instances;
    }

    /// <summary>
    /// Summaries carry the Guid id as it is; only toModel turns it into a string.
    /// </summary>
    public Task<ApiInstanceSummaryModel[]> Handle(GetApiInstancesRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(_instances.GetAll().Where(instance => !instance.Deleted).Select(instance => new ApiInstanceSummaryModel
        {
            Id = instance.Id, Name = instance.Name, Description = instance.Description, Enabled = instance.Enabled, EndpointId = instance.EndpointId
        }).ToArray());

    public Task<ApiInstanceConfigurationModel> Handle(GetApiInstanceRequest request, CancellationToken cancellationToken)
    {
        var instance = _instances.Get(request.ApiInstanceId);
        // A deleted instance answers 404 just as a missing one does, so callers cannot tell the
        // two apart.
        if (instance == null || instance.Deleted)
            throw new HttpResponseException(HttpStatusCode.NotFound, null);
        return Task.FromResult(toModel(instance));
    }

    /// <summary>The settings are checked against the endpoint's; a new instance is enabled.</summary>
    public async Task<ApiInstanceConfigurationModel> Handle(CreateApiInstanceRequest request, CancellationToken cancellationToken)
    {
        // An endpoint id that the service has no connection settings for answers 404 before
        // anything is stored.
        var connection = await _endpointService.GetConnectionSettings(request.ApiInstance.EndpointId);
        if (connection == null)
            throw new HttpResponseException(HttpStatusCode.NotFound, null);

        // Settings are mapped against the endpoint's connection settings, so the stored list
        // follows the endpoint's template rather than the request as sent.
        var instance = new ExternalApiEndpointInstance
        {
            Id = Guid.NewGuid(),
            EndpointId = request.ApiInstance.EndpointId,
            Name = request.ApiInstance.Name,
            Description = request.ApiInstance.Description,
            Enabled = true,
            Settings = ApiInstanceSettingMapper.MapSettings(request.ApiInstance.Settings, connection)
        };
        // The repository's returned id replaces the Guid made above, so the answer carries the id
        // that was actually stored.
        instance.Id = await _instances.Create(instance);
        return toModel(instance);
    }

    /// <summary>
    /// Secret settings come back with a null Value, so stored secret values are not answered; a
    /// null settings list gives an empty array.
    /// </summary>
    private static ApiInstanceConfigurationModel toModel(ExternalApiEndpointInstance instance) => new()
    {
        Id = instance.Id.ToString(),
        EndpointId = instance.EndpointId,
        Name = instance.Name,
        Description = instance.Description,
        Settings = (instance.Settings ?? []).Select(setting => new SettingValue { Id = setting.Id, Value = setting.Secret ? null : setting.Value }).ToArray()
    };
}
