// Part of the external-API endpoint framework (see Modules/IEndpointModule.cs): one request to an endpoint
// and what it answers.
using PriraTor.WebApps.ExternalApi.Settings;

namespace PriraTor.WebApps.ExternalApi.Operations;

public class ExternalApiContext
{
    public string EndpointId { get; set; }
    public string CapabilityId { get; set; }
    /// <summary>The instance's connection settings (keys, addresses), decrypted.</summary>
    public IEnumerable<SettingValue> Connection { get; set; }
    /// <summary>The calling field's capability settings.</summary>
    public IEnumerable<SettingValue> Settings { get; set; }
    public ExternalApiPayload Payload { get; set; }
}

/// <summary>
/// What the form sends: a JSON object as text, read by the endpoint's process strategy.
/// </summary>
public class ExternalApiPayload
{
    public string RequestObject { get; set; }
}

public class EndpointResponse
{
    public bool IsSuccess { get; set; }
    public string Reference { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public string Message { get; set; }
    public List<EndpointRecord> Data { get; set; }
}

public class EndpointRecord
{
    public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;
}
