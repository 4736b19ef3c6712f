using System;
using Newtonsoft.Json;

namespace PriraTor.Connectors.TalnoRel.Api;

/// <summary>
/// JSON converter extension to convert <see cref="bool"/> property strings into <see cref="bool"/> value types.
/// This converter checks the boolean truthy values against 'true', 'yes', '1', and 'y' values when converting to a bool.
/// See https://github.com/JamesNK/Newtonsoft.Json/issues/1141
/// </summary>
public class BooleanJsonConverter : JsonConverter
{
    /// <summary>
    /// &lt;inheritdoc /&gt;
    /// </summary>
    public override bool CanConvert(Type object_type)
    {
        // Matches both bool and bool?, so nullable flags also go through the loose parsing below.
        if (typeof(bool?).IsAssignableFrom(object_type))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// &lt;inheritdoc /&gt;
    /// </summary>
    public override object ReadJson(JsonReader reader, Type object_type, object? existing_value, JsonSerializer serialiser)
    {
        // Lower-casing and trimming make " YES " and "Y" match the cases below; a JSON null gives
        // a null value and falls to the default branch.
        string? value = reader.Value?.ToString()?.ToLower().Trim();

        switch (value)
        {
            // Accepted truthy spellings; every other value goes either to the false list or to the
            // default serializer.
            case "true":
            case "yes":
            case "1":
            case "y":
                return true;

            case "false":
            case "no":
            case "0":
            case "n":
                return false;

            // A fresh serializer without this converter reads the token, so there is no recursion
            // back into this method; a value it cannot read as the target type throws.
            default:
                // this should be fine since if string is not bool casting it to a bool will fail. but this
                // function will still catch it and will attempt to convert null or empty string to a bool which will fail
                dynamic result = new JsonSerializer().Deserialize(reader, object_type);
                return result;
        }
    }


    /// <summary>
    /// &lt;inheritdoc /&gt;
    /// </summary>
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        // Written as a plain JSON boolean, so output is never in the loose forms accepted on read.
        writer.WriteValue(value);
    }
}
