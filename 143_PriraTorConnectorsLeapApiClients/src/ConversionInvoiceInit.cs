using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// ConversionInvoiceInit
    /// </summary>
    [DataContract]
    public class ConversionInvoiceInit {
        /// <summary>
        /// Gets or Sets InvoiceLayoutId
        /// </summary>
        [DataMember(Name="InvoiceLayoutId", EmitDefaultValue=false)]
        public Guid? InvoiceLayoutId { get; set; }
        /// <summary>
        /// Gets or Sets InvoiceXmlItems
        /// </summary>
        [DataMember(Name="InvoiceXmlItems", EmitDefaultValue=false)]
        public InvoiceXMLItems InvoiceXmlItems { get; set; }
    }

}
