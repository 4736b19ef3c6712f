/*
 * JSON model of one security access entry.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;


using Newtonsoft.Json;

/// <summary>
/// Security.cs - Security Model
/// </summary>
public class Security
{
    /// <summary>
    /// Only AccessId ignores nulls; the other three properties are written as null when unset.
    /// </summary>
    [JsonProperty( "accessId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
    public string? AccessId { get; set; }
    [JsonProperty( "accessType" )]
    public string? AccessType { get; set; }
    [JsonProperty( "accessDesc" )]
    public string? AccessDesc { get; set; }
    [JsonProperty( "emailAdd" )]
    public string? EmailAdd { get; set; }
}
