/*
 * Carries the default reference number supplied for a new purchase order; it is nested as the
 * PurchaseOrder member of PurchaseOrderInitialisationData.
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
    public class PurchaseOrderInitCreate
    {
        [DataMember(Name = "DefaultReferenceNo", EmitDefaultValue = false)]
        public string DefaultReferenceNo { get; set; }

    }
}
