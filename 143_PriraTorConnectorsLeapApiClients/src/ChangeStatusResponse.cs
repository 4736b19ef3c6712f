using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// ChangeStatusResponse
    /// </summary>
    [DataContract]
    public class ChangeStatusResponse {
        /// <summary>
        /// Gets or Sets BatchNo
        /// </summary>
        [DataMember(Name="BatchNo", EmitDefaultValue=false)]
        public int? BatchNo { get; set; }
        /// <summary>
        /// Gets or Sets BatchId
        /// </summary>
        [DataMember(Name="BatchId", EmitDefaultValue=false)]
        public Guid? BatchId { get; set; }
        /// <summary>
        /// Gets or Sets Invoices
        /// </summary>
        [DataMember(Name="Invoices", EmitDefaultValue=false)]
        public List<ChangeStatusInvoice> Invoices { get; set; }
    }

}
