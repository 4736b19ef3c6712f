/*
 * Declares the abstract base for generated items, keyed by TypeId, and a read-only Json.NET
 * converter that picks a concrete class from the JSON "typeId" field; only the PDF generator id
 * maps to a class.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public abstract class Generated
{
    public abstract string TypeId { get; }
}

internal class GeneratedConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        throw new InvalidOperationException();
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var jObject = JObject.Load(reader);

        // Any other typeId value yields null rather than an error.
        return jObject["typeId"].Value<string>() switch
        {
            PdfGeneratorModel.DefaultTypeId => jObject.ToObject<PdfGeneratorModel>(),
            _ => null
        };
    }

    public override bool CanConvert(Type objectType)
    {
        return typeof(Generated).IsAssignableFrom(objectType);
    }

    public override bool CanRead => true;
    public override bool CanWrite => false;
}
