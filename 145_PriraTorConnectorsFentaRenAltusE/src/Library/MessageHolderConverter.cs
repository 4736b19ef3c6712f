/*
 * Deserialises JSON for any IMessageHolder type into one of two concrete types, chosen by the root
 * status field: a non-empty status gives OtherError, and anything else gives PostResponse.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Errors;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

public class MessageHolderConverter : JsonConverter
{
    /// <summary>
    /// Because CanWrite is false, Json.NET serialises these types normally and does not call
    /// WriteJson.
    /// </summary>
    public override bool CanWrite => false;

    public override bool CanConvert(Type objectType)
    {
        return typeof(IMessageHolder).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException("Custom converter should only be used while deserializing.");
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
            return null;

        // JObject.Load throws if the token is not an object, such as an array or a bare string.
        var jo = JObject.Load(reader);

        if (jo == null)
            return null;

        string status = jo.Value<string>("status");

        // If there is no root "status" that means it's a deep response.
        if (string.IsNullOrEmpty(status))
        {
            var source = new PostResponse();
            // Populate fills the new instance directly, so the type's own JsonProperty mappings
            // apply and this converter is not re-entered for the root object.
            serializer.Populate(jo.CreateReader(), source);
            return source;
        }

        var target = new OtherError();
        serializer.Populate(jo.CreateReader(), target);
        return target;
    }
}
