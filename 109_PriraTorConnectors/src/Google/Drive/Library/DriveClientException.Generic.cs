/*
 * Extends DriveClientException with a typed, deserialised response object, while keeping the base
 * class's raw bytes, status code and message handling.
 */
using System.Net;

namespace PriraTor.Connectors.Google.Drive.Library
{
    public class DriveClientException<TResponse> : DriveClientException
    {
        public TResponse Response { get; private set; }

        public DriveClientException(string message, HttpStatusCode statusCode, byte[] responseData, TResponse response, Exception innerException) 
            : base(message, statusCode, responseData, innerException)
        {
            Response = response;
        }
    }
}
