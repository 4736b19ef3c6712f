/*
 * Maps the matterId field of a matter-creation response; the property stays null when the field is
 * absent, since the member is not marked required.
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
    public class PublicDocsCreateMatterResponse
    {
        [DataMember(Name = "matterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

    }
}
