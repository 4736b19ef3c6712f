/*
 * Describes one entry in the TaxCodes list of purchase-order initialisation data: identifier,
 * codes, description, rate, deleted flag and row version.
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
    public class PurchaseOrderInitTaxCode
    {
        [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
        public Guid? TaxCodeGUID { get; set; }

        /// <summary>
        /// A rate of 0 is still serialized; only a null rate is omitted.
        /// </summary>
        [DataMember(Name = "RatePercent", EmitDefaultValue = false)]
        public double? RatePercent { get; set; }

        [DataMember(Name = "TaxCodeDescription", EmitDefaultValue = false)]
        public string TaxCodeDescription { get; set; }

        [DataMember(Name = "TaxCode", EmitDefaultValue = false)]
        public string TaxCode { get; set; }

        /// <summary>
        /// Deleted entries are not filtered here, so a list read into this type holds codes whose
        /// flag is true alongside the others.
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "GLTaxCode", EmitDefaultValue = false)]
        public string GLTaxCode { get; set; }

    }
}
