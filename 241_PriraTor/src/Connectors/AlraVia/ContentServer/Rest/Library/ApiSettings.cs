namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;

/// <summary>
/// Extended Api Content Server settings not available in <see cref="global::AlraVia.ContentServer.Rest.Api.ApiSettings"/>.
/// </summary>
public record ApiSettings
{
    /// <summary>
    /// Are the Records Management features enabled for this integration?
    /// </summary>
    public bool UseRecordsManagement { get; init; }

    /// <summary>
    /// Are the Security Clearance features enabled for this integration?
    /// </summary>
    public bool UseSecurityClearance { get; init; }
}
