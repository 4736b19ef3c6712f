/*
 * Records one tax split line, pairing a tax code string and its identifier with a tax amount;
 * AmountTax is a double, so fractional amounts are subject to binary floating-point rounding.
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
    public class PurchaseOrderItemsTaxSplitLAAFPI
    {
        [DataMember(Name = "TaxCode", EmitDefaultValue = false)]
        public string TaxCode { get; set; }

        [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
        public double? AmountTax { get; set; }

        [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
        public Guid? TaxCodeGUID { get; set; }

    }
}
