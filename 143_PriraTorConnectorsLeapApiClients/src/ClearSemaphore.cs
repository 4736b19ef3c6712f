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
    /// ClearSemaphore
    /// </summary>
    [DataContract]
    public class ClearSemaphore {
        /// <summary>
        /// Gets or Sets SemaphoreId
        /// </summary>
        [DataMember(Name="SemaphoreId", EmitDefaultValue=false)]
        public Guid? SemaphoreId { get; set; }
    }

}
