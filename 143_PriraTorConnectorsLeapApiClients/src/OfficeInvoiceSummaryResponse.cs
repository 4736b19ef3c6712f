using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// InvoiceSummaryResponse
    /// </summary>
    [DataContract]
    public class OfficeInvoiceSummaryResponse {
        /// <summary>
        /// Async Request ID
        /// </summary>
        /// <value>Async Request ID</value>
        [DataMember(Name="AsyncRequestId", EmitDefaultValue=false)]
        public Guid? AsyncRequestId { get; set; }

        /// <summary>
        /// Collection of office invoice summaries
        /// </summary>
        /// <value>Collection of office invoice summaries</value>
        [DataMember(Name="OfficeInvoices", EmitDefaultValue=false)]
        public List<OfficeInvoiceSummary> OfficeInvoices { get; set; }

    }
}
