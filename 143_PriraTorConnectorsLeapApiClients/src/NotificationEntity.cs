using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Entity a notification refers to. StringEnumConverter writes the enum names, such as
    /// "Matter", instead of numbers. The numbering starts at 1, so default(TypeEnum), which is 0,
    /// has no name.
    /// </summary>
    [DataContract]
    public class NotificationEntity {
        /// <summary>
        /// The notification entity type, e.g. Undefined, Matter, Person, etc.
        /// </summary>
        /// <value>The notification entity type, e.g. Undefined, Matter, Person, etc.</value>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum {
            
            /// <summary>
            /// 1 rather than 0. An unset Type is 0, which is not defined. Because Type is not
            /// nullable, EmitDefaultValue=false omits a 0 value from the JSON.
            /// </summary>
            [EnumMember(Value = "Undefined")]
            Undefined = 1,
            
            [EnumMember(Value = "Matter")]
            Matter = 2,
            
            [EnumMember(Value = "Card")]
            Card = 3,
            
            [EnumMember(Value = "Person")]
            Person = 4,
            
            [EnumMember(Value = "Document")]
            Document = 5,
            
            [EnumMember(Value = "SearchOrder")]
            SearchOrder = 6,
            
            [EnumMember(Value = "Appointment")]
            Appointment = 7,
            
            [EnumMember(Value = "Task")]
            Task = 8,
            
            [EnumMember(Value = "CriticalDate")]
            CriticalDate = 9,
            
            [EnumMember(Value = "Comment")]
            Comment = 10,
            
            [EnumMember(Value = "Email")]
            Email = 11,
            
            /// <summary>
            /// The highest value. Adding a member needs a new EnumMember and a number above 12.
            /// </summary>
            [EnumMember(Value = "PaymentRequest")]
            PaymentRequest = 12
        }

        /// <summary>
        /// The notification entity type, e.g. Undefined, Matter, Person, etc.
        /// </summary>
        /// <value>The notification entity type, e.g. Undefined, Matter, Person, etc.</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// The notification related entity type, e.g. Undefined, Matter, Person, etc.
        /// </summary>
        /// <value>The notification related entity type, e.g. Undefined, Matter, Person, etc.</value>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RelatedEntityTypeEnum {
            
            /// <summary>
            /// Mirrors TypeEnum one for one. Keep the two lists in step when changing either.
            /// </summary>
            [EnumMember(Value = "Undefined")]
            Undefined = 1,
            
            [EnumMember(Value = "Matter")]
            Matter = 2,
            
            [EnumMember(Value = "Card")]
            Card = 3,
            
            [EnumMember(Value = "Person")]
            Person = 4,
            
            [EnumMember(Value = "Document")]
            Document = 5,
            
            [EnumMember(Value = "SearchOrder")]
            SearchOrder = 6,
            
            [EnumMember(Value = "Appointment")]
            Appointment = 7,
            
            [EnumMember(Value = "Task")]
            Task = 8,
            
            [EnumMember(Value = "CriticalDate")]
            CriticalDate = 9,
            
            [EnumMember(Value = "Comment")]
            Comment = 10,
            
            [EnumMember(Value = "Email")]
            Email = 11,
            
            /// <summary>
            /// The last value. Keep it matched with TypeEnum.PaymentRequest.
            /// </summary>
            [EnumMember(Value = "PaymentRequest")]
            PaymentRequest = 12
        }

        /// <summary>
        /// The notification related entity type, e.g. Undefined, Matter, Person, etc.
        /// </summary>
        /// <value>The notification related entity type, e.g. Undefined, Matter, Person, etc.</value>
        [DataMember(Name="relatedEntityType", EmitDefaultValue=false)]
        public RelatedEntityTypeEnum? RelatedEntityType { get; set; }

        /// <summary>
        /// The notification entity id.
        /// </summary>
        /// <value>The notification entity id.</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// The notification related entity id.
        /// </summary>
        /// <value>The notification related entity id.</value>
        [DataMember(Name="relatedEntityId", EmitDefaultValue=false)]
        public string RelatedEntityId { get; set; }
    }
}
