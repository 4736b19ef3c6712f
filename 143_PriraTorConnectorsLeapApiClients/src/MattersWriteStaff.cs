using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Staff roles on a matter. Responsible uses MandatoryStaffDetails, while the other roles use
    /// MattersWriteStaffDetails.
    /// </summary>
    [DataContract]
    public class MattersWriteStaff {
        /// <summary>
        /// Gets or Sets Credit
        /// </summary>
        [DataMember(Name="credit", EmitDefaultValue=false)]
        public MattersWriteStaffDetails Credit { get; set; }

        /// <summary>
        /// Gets or Sets Responsible
        /// </summary>
        [DataMember(Name="responsible", EmitDefaultValue=false)]
        public MandatoryStaffDetails Responsible { get; set; }

        /// <summary>
        /// Gets or Sets Acting
        /// </summary>
        [DataMember(Name="acting", EmitDefaultValue=false)]
        public MattersWriteStaffDetails Acting { get; set; }

        /// <summary>
        /// Gets or Sets Assisting
        /// </summary>
        [DataMember(Name="assisting", EmitDefaultValue=false)]
        public MattersWriteStaffDetails Assisting { get; set; }
    }
}
