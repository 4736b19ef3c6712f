/*
 * An exception that carries the HTTP status and raw response body of a failed Drive call, and
 * builds its message from that body when it can.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Google.Drive.Library
{
    public class DriveClientException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }
        public byte[] ResponseData { get; private set; }

        public DriveClientException(string message, HttpStatusCode statusCode, byte[] response_data, Exception inner_exception)
            : base(GetExceptionMessage(message, response_data), inner_exception)
        {
            StatusCode = statusCode;
            ResponseData = response_data;
        }

        /// <summary>
        /// Parses the body as UTF-8 JSON with Error and Details fields. For example,
        /// {"Error":"x","Details":["a","b"]} gives "x\n\nDetails: a\n-b". A null body, invalid JSON
        /// or a missing Details field makes parsing throw, and the passed message is used instead.
        /// </summary>
        private static string GetExceptionMessage(string message, byte[] response_data)
        {
            try
            {
                var json = JObject.Parse(Encoding.UTF8.GetString(response_data));
                var error = (string)json["Error"];
                var details = json["Details"].Values<string>();

                return error + "\n\nDetails: " + string.Join("\n-", details);
            }
            catch { }


            return message;
        }
    }
}
