/*
 * Holds a code, a message, a numeric row version and an office history id. All are nullable, so
 * keys absent from the JSON stay null and are skipped when written.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class OfficeHistoryResponse {
        /// <summary>
        /// &lt;p&gt;Application related error codes.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;Application related error codes.&lt;/p&gt;</value>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public int? Code { get; set; }

        /// <summary>
        /// A long here, so the JSON value must be numeric to bind.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }

        [DataMember(Name="Message", EmitDefaultValue=false)]
        public string Message { get; set; }

        [DataMember(Name="OfficeHistoryId", EmitDefaultValue=false)]
        public Guid? OfficeHistoryId { get; set; }
    }
}
