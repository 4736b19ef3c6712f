using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// the details of a card that should appear in a dropdown within list view
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardListItemLDPVRC
    { 
        /// <summary>
        /// Defines Type
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum People for value: people
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("people"))]
            People = 1,

            /// <summary>
            /// Enum Company for value: company
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("company"))]
            Company = 2,

            /// <summary>
            /// Enum Trust for value: trust
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("trust"))]
            Trust = 3,

            /// <summary>
            /// Enum Government for value: government
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("government"))]
            Government = 4,

            /// <summary>
            /// Enum business for value: business
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("business"))]
            Business = 5        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="type", EmitDefaultValue=false)]
        public TypeEnum? Type { get; set; }

        /// <summary>
        /// Nullable Guid, so a card without an id is sent with the key left out rather than as an
        /// empty Guid. Compare ids only once HasValue is true.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="cardId", EmitDefaultValue=false)]
        public Guid? CardId { get; set; }

        /// <summary>
        /// Gets or Sets ShortName
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="shortName", EmitDefaultValue=false)]
        public string ShortName { get; set; }

        /// <summary>
        /// Free-text description shown beside ShortName in a dropdown. Null is left out of the
        /// serialized JSON.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Indicates whether the card has been deleted
        /// </summary>
        /// <value>Indicates whether the card has been deleted</value>
        [System.Runtime.Serialization.DataMember(Name="deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Gets or Sets RowVersion
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="rowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
    }
}
