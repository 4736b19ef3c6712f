/*
 * Text and value pair mapped from JSON; either key may be missing or null, and null values are not
 * written back.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;


using Newtonsoft.Json;

public class TextValuePair
{
    [JsonProperty( "text", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
    public string? Text { get; set; }
    [JsonProperty( "value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
    public string? Value { get; set; }
}
