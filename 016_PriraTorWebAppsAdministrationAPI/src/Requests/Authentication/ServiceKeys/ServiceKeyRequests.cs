// Written for the build: the service-key requests that AdministrationServiceKeysController sends (only the
// delete request was shipped), handled over the stored service keys (SettingsModel.ServiceKeySettings).
using System.Security.Cryptography;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.ServiceKeys;

/// <summary>
/// Answers every stored service key, mapped through ServiceKeyProfile; an empty stored list gives
/// an empty result.
/// </summary>
public class GetServiceKeysRequest : IRequest<List<ServiceKeyModel>>
{
}

/// <summary>A new random key, not stored; the caller adds it with AddServiceKeyRequest.</summary>
public class GenerateKeyRequest : IRequest<string>
{
}

/// <summary>
/// Carries the key to append to the stored service keys; the handler does not check for an existing
/// key with the same id, so a repeat is stored beside the first.
/// </summary>
public class AddServiceKeyRequest : IRequest
{
    public AddServiceKeyRequest(ServiceKeyModel serviceKey) => ServiceKey = serviceKey;

    public ServiceKeyModel ServiceKey { get; }
}

internal class ServiceKeyRequestHandlers :
    IRequestHandler<GetServiceKeysRequest, List<ServiceKeyModel>>,
    IRequestHandler<GenerateKeyRequest, string>,
    IRequestHandler<AddServiceKeyRequest>,
    IRequestHandler<DeleteServiceKeyRequest>
{
    /// <summary>
    /// Built once for the type from ServiceKeyProfile and shared by every handler instance.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.AddProfile<ServiceKeyProfile>()).CreateMapper();

    private readonly SettingsManager _settingsManager;

    public ServiceKeyRequestHandlers(SettingsManager settingsManager) => _settingsManager = settingsManager;

    /// <summary>
    /// Read fresh on each use, so the handlers change the cached settings' own list in place and
    /// then save it.
    /// </summary>
    private List<ServiceKey> keys => _settingsManager.Cached.ServiceKeySettings.ServiceKeys;

    public Task<List<ServiceKeyModel>> Handle(GetServiceKeysRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(Mapper.Map<List<ServiceKeyModel>>(keys));

    /// <summary>
    /// Makes 32 random bytes and hex-encodes them in lowercase, giving a 64-character key.
    /// </summary>
    public Task<string> Handle(GenerateKeyRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant());

    public async Task Handle(AddServiceKeyRequest request, CancellationToken cancellationToken)
    {
        keys.Add(Mapper.Map<ServiceKey>(request.ServiceKey));
        await _settingsManager.Save(true);
    }

    public async Task Handle(DeleteServiceKeyRequest request, CancellationToken cancellationToken)
    {
        // Removes every key with the id, so duplicates all go; when none match, the list is
        // unchanged but is still saved.
        keys.RemoveAll(key => key.Id == request.Id);
        await _settingsManager.Save(true);
    }
}
