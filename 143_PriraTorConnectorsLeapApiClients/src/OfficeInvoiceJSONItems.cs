using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Model to contain the JSON output object.
    /// </summary>
    [DataContract]
    public class OfficeInvoiceJSONItems {
        /// <summary>
        /// Model to capture full JSON settings of invoice with optimum field names for interoperability
        /// </summary>
        /// <value>Model to capture full JSON settings of invoice with optimum field names for interoperability</value>
        [DataMember(Name="invoiceDisplayItems", EmitDefaultValue=false)]
        public OfficeInvoiceV2InvoiceDisplayItems InvoiceDisplayItems { get; set; }

    }
}
