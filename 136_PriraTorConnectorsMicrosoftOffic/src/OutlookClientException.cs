/*
 * Exception for failed Outlook calls that keeps the HTTP status and the raw response body. It
 * builds its message from that body when the body is JSON carrying an Error field and a Details
 * list.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public class OutlookClientException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }
        public byte[] ResponseData { get; private set; }

        public OutlookClientException(string message, HttpStatusCode statusCode, byte[] response_data, Exception inner_exception)
            : base(GetExceptionMessage(message, response_data), inner_exception)
        {
            StatusCode = statusCode;
            ResponseData = response_data;
        }

        private static string GetExceptionMessage(string message, byte[] response_data)
        {
            try
            {
                // For Error "Bad" and Details ["x","y"] the message is "Bad\n\nDetails: x\n-y";
                // the first detail gets no dash. If anything here throws, such as on a null or
                // non-JSON body, the plain message is used instead.
                var json_body = JObject.Parse(Encoding.UTF8.GetString(response_data));
                var excpt_msg = (string)json_body["Error"];
                var desc_msgs = json_body["Details"].Values<string>();

                return excpt_msg + "\n\nDetails: " + string.Join("\n-", desc_msgs);
            }
            catch { }

            return message;
        }
    }
}
