/*
 * Token endpoint reply: date, HTTP status and JSON content, all required at initialisation.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace PriraTor.Integrations.Authentication;

public class TokenEndpointResponse
{
    public required DateTimeOffset Date { get; init; }

    public required HttpStatusCode StatusCode { get; init; }

    public required JToken Content { get; init; }
}
