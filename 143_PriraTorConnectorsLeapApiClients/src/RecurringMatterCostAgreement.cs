/*
 * Records whether a cost agreement is required and when it was received; the two members are
 * independent, so a received date may be set without the required flag.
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
    public class RecurringMatterCostAgreement
    {
        [DataMember(Name = "required", EmitDefaultValue = false)]
        public bool? Required { get; set; }

        [DataMember(Name = "received", EmitDefaultValue = false)]
        public DateTime? Received { get; set; }

    }
}
