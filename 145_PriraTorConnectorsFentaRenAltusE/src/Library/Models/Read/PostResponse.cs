/*
 * Holds a top-level message and an optional list of per-parameter messages.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class PostResponse : IMessageHolder
{
    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("messages")]
    public List<PostResponseParameter> Messages { get; set; }
}

public class PostResponseParameter
{
    [JsonProperty("parameter")]
    public string Parameter { get; set; }

    /// <summary>
    /// Typed as JToken so that message may be any JSON value. Message returns a string's text
    /// unchanged and any other value as JSON text.
    /// </summary>
    [JsonProperty("message")]
    public JToken MessageToken { get; set; }

    public string Message => MessageToken?.ToString();
}
