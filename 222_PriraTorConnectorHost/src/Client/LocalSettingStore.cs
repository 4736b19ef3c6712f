/*
 * Implements the SDK local settings store by forwarding Get and Set to the host local setting
 * service, turning a failed result into an exception.
 */
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.ConnectorHost.Client;

internal sealed class LocalSettingStore : ILocalSettingsStore
{
    private readonly ILocalSettingService _localSettingService;

    public LocalSettingStore(ILocalSettingService local_setting_service)
    {
        _localSettingService = local_setting_service;
    }

    public string Get(string key)
    {
        var request = new GetLocalSettingRequest { Key = key };
        var result = _localSettingService.Get(request);
        result.ThrowIfFailed();
        // A successful lookup with a null value reads as an empty string, so callers see missing
        // and empty alike.
        return result.Value ?? string.Empty;
    }

    public void Set(string key, string value)
    {
        var request = new SetLocalSettingRequest { Key = key, Value = value };
        _localSettingService.Set(request).ThrowIfFailed();
    }
}
