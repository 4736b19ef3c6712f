/*
 * Wraps an object as a UTF-8 JSON request body, and parses a response body into the root JSON
 * element the tests query.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace AuthorityServer.Tests;

internal static class Json
{
    public static StringContent Body(object value) =>
        new StringContent(JsonSerializer.Serialize(value), Encoding.UTF8, new MediaTypeHeaderValue("application/json"));

    public static async Task<JsonElement> ReadAsync(this HttpResponseMessage response)
    {
        var text = await response.Content.ReadAsStringAsync();
        // The parsed document is never disposed, so the returned element stays readable for the
        // rest of the test.
        return JsonDocument.Parse(text).RootElement;
    }
}
