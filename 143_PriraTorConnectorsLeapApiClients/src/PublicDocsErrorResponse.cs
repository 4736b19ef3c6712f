/*
 * Captures the message text of an error response body; a body without a message field deserializes
 * with Message left null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class PublicDocsErrorResponse
    {
        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }

    }
}
