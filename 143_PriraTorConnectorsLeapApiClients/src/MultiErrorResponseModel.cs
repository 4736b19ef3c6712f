/*
 * Describes one error entry as a data contract that also implements IErrorResponse. Every member
 * is nullable or a reference type, so a JSON key that is absent leaves the member null.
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
    public class MultiErrorResponseModel : IErrorResponse {
        /// <summary>
        /// Nullable, so a missing id stays null rather than Guid.Empty and is left out again when
        /// serialized.
        /// </summary>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public Guid? Id { get; set; }

        /// <summary>
        /// &lt;p&gt;Application related error codes.&lt;/p&gt;
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public int? Code { get; set; }

        [DataMember(Name="PropertyName", EmitDefaultValue=false)]
        public string PropertyName { get; set; }

        [DataMember(Name="Message", EmitDefaultValue=false)]
        public string Message { get; set; }

        [DataMember(Name="MessageHeader", EmitDefaultValue=false)]
        public string MessageHeader { get; set; }

        /// <summary>
        /// Nullable, so null means no line item was given, which is distinct from a line item of
        /// zero.
        /// </summary>
        [DataMember(Name="LineItemNumber", EmitDefaultValue=false)]
        public int? LineItemNumber { get; set; }

        /// <summary>
        /// A string here, unlike the numeric row version in OfficeHistoryResponse.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public string RowVersion { get; set; }
    }
}
