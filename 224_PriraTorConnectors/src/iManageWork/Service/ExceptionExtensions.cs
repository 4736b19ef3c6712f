using System.Net;
using PriraTor.iManageWork.RestApi;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.iManageWork.Service
{
    public static class ApiExceptionExtensions
    {
        /// <summary>
        /// Determines the appropriate service status code based on an API exception.
        /// </summary>
        /// <param name="ex">The <see cref="ApiException"/> to evaluate.</param>
        /// <returns>A <see cref="StatusCodes"/> value representing the nature of the error.</returns>
        public static StatusCodes GetServiceStatusCode(this ApiException ex)
        {
            // Forbidden maps to RecordLocked, so callers see a 403 as a lock rather than an
            // authentication failure.
            return ex.StatusCode switch
            {
                HttpStatusCode.Forbidden => StatusCodes.RecordLocked,
                HttpStatusCode.Unauthorized => StatusCodes.NeedsAuthentication,
                HttpStatusCode.ServiceUnavailable => StatusCodes.InternalError,
                HttpStatusCode.NotFound => StatusCodes.NotFound,
                // More status codes can be determined here as necessary.
                _ => StatusCodes.GenericError // Default error status code for all other errors.
            };
        }
    }

    /// <summary>
    /// Used to convert iManage 401 errors to 403s but keeps the same semantic meaning
    /// as a 401. This allows the service to call paths reentrantly when the 
    /// client refreshes their stale token and retries the operation - as all
    /// operations that return 403 are rendered non-reentrant.
    /// </summary>
    internal class ClientUnauthorisedException : Exception 
    {
        /// <summary>
        /// Carries only a message; callers use the type itself to tell an expired client token
        /// apart from a real 403.
        /// </summary>
        public ClientUnauthorisedException(string message)
            : base(message)
        {
        }
    }
}
