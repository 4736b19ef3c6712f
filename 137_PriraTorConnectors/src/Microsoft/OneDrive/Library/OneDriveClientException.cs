/*
 * Exception for failed OneDrive client calls that keeps the HTTP status and the raw response body,
 * plus a generic subclass that also holds a typed response. When the body parses as a UTF-8 JSON
 * object, the message is its "Error" value followed by its "Details" entries. If reading the body
 * throws, including on a null body, the given message is used instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;

namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    public class OneDriveClientException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public byte[] ResponseData { get; private set; }

        public OneDriveClientException(string message, HttpStatusCode statusCode, byte[] response_data, Exception inner_exception)
            : base(GetExceptionMessage(message, response_data), inner_exception)
        {
            StatusCode = statusCode;
            ResponseData = response_data;
        }

        private static string GetExceptionMessage(string message, byte[] response_data)
        {
            try
            {
                var json = Encoding.UTF8.GetString(response_data);
                var jobj = JObject.Parse(json);
                var err_msg = (string?)jobj["Error"];
                var details_array = jobj["Details"];
                // The Details entries are joined by a newline and a dash, so ["a","b"] gives
                // "a\n-b". They follow the error after a blank line.
                var details = string.Join("\n-", details_array.Values<string>());
                
                return $"{err_msg}\n\nDetails: {details}";
            }
            catch { }

            return message;
        }
    }


    public class DriveClientException<TResponse> : OneDriveClientException
    {
        public TResponse Response { get; private set; }

        public DriveClientException(string message, HttpStatusCode statusCode, byte[] responseData, TResponse response, Exception innerException)
            : base(message, statusCode, responseData, innerException)
        {
            Response = response;
        }
    }
}
