/*
 * Reads the personId returned for a person; the DataMember attribute maps the lowercase wire name
 * to the PascalCase property.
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
    public class PublicDocsPersonResponse
    {
        [DataMember(Name = "personId", EmitDefaultValue = false)]
        public Guid? PersonId { get; set; }

    }
}
