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
    /// ChangeStatus
    /// </summary>
    [DataContract]
    public class ChangeStatus {
        /// <summary>
        /// Gets or Sets StatusID
        /// </summary>
        [DataMember(Name="StatusID", EmitDefaultValue=false)]
        public int? StatusID { get; set; }
        /// <summary>
        /// Gets or Sets BatchMemo
        /// </summary>
        [DataMember(Name="BatchMemo", EmitDefaultValue=false)]
        public string BatchMemo { get; set; }
        /// <summary>
        /// Gets or Sets Invoices
        /// </summary>
        [DataMember(Name="Invoices", EmitDefaultValue=false)]
        public List<InvoiceStatus> Invoices { get; set; }
    }

}
