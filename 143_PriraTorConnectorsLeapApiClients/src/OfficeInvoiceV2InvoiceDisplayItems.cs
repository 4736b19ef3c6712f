using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// InvoiceDisplayItems
    /// </summary>
    [DataContract]
    public class OfficeInvoiceV2InvoiceDisplayItems {
        /// <summary>
        /// Sections
        /// </summary>
        /// <value>Sections</value>
        [DataMember(Name="sections", EmitDefaultValue=false)]
        public List<OfficeInvoiceV2Section> Sections { get; set; }

    }
}
