// Stand-in for the SKY API client library's JSON handling (no registry serves the library): the API's snake_case
// names, enums as their names, nulls left out of requests.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Blackbaud.Common.Serialization;

public static class SkyApiJson
{
    public static JsonSerializerOptions Options { get; } = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() },
    };
}
