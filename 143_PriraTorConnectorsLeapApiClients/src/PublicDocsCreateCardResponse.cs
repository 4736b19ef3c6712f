/*
 * Holds the single identifier a card-creation response returns; an absent cardId leaves CardId
 * null, since the member is not marked required.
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
    public class PublicDocsCreateCardResponse
    {
        [DataMember(Name = "cardId", EmitDefaultValue = false)]
        public Guid? CardId { get; set; }

    }
}
