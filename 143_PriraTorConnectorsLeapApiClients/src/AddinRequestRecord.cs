using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Add-in request record. The data is carried as a base64 string and is not decoded here.
    /// </summary>
    [DataContract]
    public class AddinRequestRecord
    {

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public Guid? Id { get; set; }

        /// <summary>
        /// Gets or Sets AddinUrl
        /// </summary>
        [DataMember(Name = "addinUrl", EmitDefaultValue = false)]
        public string AddinUrl { get; set; }

        /// <summary>
        /// Gets or Sets Base64EncodedData
        /// </summary>
        [DataMember(Name = "base64EncodedData", EmitDefaultValue = false)]
        public string Base64EncodedData { get; set; }

        /// <summary>
        /// Gets or Sets FirmId
        /// </summary>
        [DataMember(Name = "firmId", EmitDefaultValue = false)]
        public Guid? FirmId { get; set; }

        /// <summary>
        /// Gets or Sets UserId
        /// </summary>
        [DataMember(Name = "userId", EmitDefaultValue = false)]
        public Guid? UserId { get; set; }

        /// <summary>
        /// Gets or Sets CreatedDate
        /// </summary>
        [DataMember(Name = "createdDate", EmitDefaultValue = false)]
        public DateTime? CreatedDate { get; set; }

    }
}
