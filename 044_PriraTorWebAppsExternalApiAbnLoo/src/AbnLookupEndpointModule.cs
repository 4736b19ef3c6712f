/*
 * Plugs the ABN lookup into the host. It exposes the endpoint description and one secret
 * connection setting, hands each request to a ProcessStrategy built around this module, and
 * answers field-settings requests with a fixed search action.
 */
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Operations;
using PriraTor.WebApps.ExternalApi.Settings;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.ExternalApi.AbnLookup;

public class AbnLookupEndpointModule : IEndpointModule
{
    private readonly ProcessStrategy _processStrategy;

    public AbnLookupEndpointModule()
    {
        _processStrategy = new ProcessStrategy(this);
    }

    #region Properties

    public IEndpoint Endpoint { get; } = new AbnLookupEndpoint();
    public EndpointSetting[] Connection { get; } = getConnectionSettings();

    private static EndpointSetting[] MockSettings { get; } =
    [
        new SecretEndpointSetting
        {
            Id = "apiKey",
            Name = "Guid API Key",
            Description = "Guid key for the ABN Lookup API"
        }
    ];

    #endregion

    #region Methods

    public async Task<EndpointResponse?> ProcessRequest(
        ExternalApiContext context, CancellationToken ct) =>
        await _processStrategy.Process(context, ct);

    /// <summary>
    /// Ignores the capability id and the external API settings, so every call gets the same search
    /// action.
    /// </summary>
    public JObject GenerateFieldSettings(string capabilityId,
        IEnumerable<SettingValue> connection,
        IEnumerable<SettingValue> externalApi) =>
        TestFieldSettings(connection);

    private static JObject TestFieldSettings(
        IEnumerable<SettingValue> connection)
    {
        // Looks up apiKey and discards the result; the input is copied into an array only when it
        // isn't one already.
        _ = (connection as SettingValue[] ?? connection.ToArray()).GetSettingValue("apiKey");
        return new JObject
        {
            { "action", "search" }
        };
    }

    private static EndpointSetting[] getConnectionSettings() => MockSettings;

    #endregion
}
