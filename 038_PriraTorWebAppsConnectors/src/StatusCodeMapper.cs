/*
 * Converts SDK status codes to the integration client's status codes, one to one for the six known
 * values. Any other value maps to Unsupported instead of throwing, unlike the enum mappers used
 * for the authorisation options.
 */
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors
{
    internal static class StatusCodeMapper
    {
        public static IntegrationServices.Client.StatusCode Map(StatusCodes input)
        {
            switch (input)
            {
                case StatusCodes.Unsupported: return IntegrationServices.Client.StatusCode.Unsupported;
                case StatusCodes.NotFound: return IntegrationServices.Client.StatusCode.NotFound;
                case StatusCodes.Unexpected: return IntegrationServices.Client.StatusCode.Unexpected;
                case StatusCodes.NoData: return IntegrationServices.Client.StatusCode.NoData;
                case StatusCodes.Ok: return IntegrationServices.Client.StatusCode.Ok;
                case StatusCodes.Error: return IntegrationServices.Client.StatusCode.Error;
                default: return IntegrationServices.Client.StatusCode.Unsupported;
            }
        }
    }
}
