/*
 * Maps a client ResultStatus onto the SDK status codes: OK and Created keep their meaning, and
 * every other value becomes Error.
 */
using AlraVia.ContentServer.Rest.Api.Clients;
using StatusCode = PriraTor.WebApps.Connectors.Sdk.StatusCodes;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest;

internal static class ResultStatusConverter
{
    public static StatusCode ToStatusCode(ResultStatus input)
        => input switch
        {
            ResultStatus.OK => StatusCode.OK,
            ResultStatus.Created => StatusCode.Created,
            _ => StatusCode.Error
        };
}
