using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Card profile as returned in CardListJson.Data. Its members and enums match CardsReadCard
    /// except Persons, which is a list of bare Guids rather than objects wrapping a RecordId. Code
    /// that copies a profile into a CardsReadCard has to wrap each Guid as a
    /// CardsReadPerson.RecordId. The nested enums are distinct types that share the same names and
    /// numbers, and their EnumMember strings must stay the same as those in CardsReadCard, because
    /// both read the same wire values.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardsReadCardProfile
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
        /// Defines TitleType
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TitleTypeEnum
        {
            /// <summary>
            /// Enum Default for value: default
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("default"))]
            Default = 1,

            /// <summary>
            /// Enum Custom for value: custom
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("custom"))]
            Custom = 2        }

        /// <summary>
        /// Gets or Sets TitleType
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="titleType", EmitDefaultValue=false)]
        public TitleTypeEnum? TitleType { get; set; }

        /// <summary>
        /// Defines SalutationTitleType
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum SalutationTitleTypeEnum
        {
            /// <summary>
            /// Enum DefaultFriendly for value: defaultFriendly
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("defaultFriendly"))]
            DefaultFriendly = 1,

            /// <summary>
            /// Enum DefaultFormal for value: defaultFormal
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("defaultFormal"))]
            DefaultFormal = 2,

            /// <summary>
            /// Enum Custom for value: custom
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("custom"))]
            Custom = 3        }

        /// <summary>
        /// Gets or Sets SalutationTitleType
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="salutationTitleType", EmitDefaultValue=false)]
        public SalutationTitleTypeEnum? SalutationTitleType { get; set; }

        /// <summary>
        /// Nullable Guid, left out of the JSON when unset. This is the value that the Guids in
        /// Persons on other cards refer to.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="cardId", EmitDefaultValue=false)]
        public Guid? CardId { get; set; }

        /// <summary>
        /// Gets or Sets DeleteCode
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }

        /// <summary>
        /// Gets or Sets ShortName
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="shortName", EmitDefaultValue=false)]
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or Sets FullName
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="fullName", EmitDefaultValue=false)]
        public string FullName { get; set; }

        /// <summary>
        /// Gets or Sets IsSupplier
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="isSupplier", EmitDefaultValue=false)]
        public bool? IsSupplier { get; set; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="title", EmitDefaultValue=false)]
        public string Title { get; set; }

        /// <summary>
        /// Gets or Sets SalutationTitle
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="salutationTitle", EmitDefaultValue=false)]
        public string SalutationTitle { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets EmailType1
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="emailType1", EmitDefaultValue=false)]
        public int? EmailType1 { get; set; }

        /// <summary>
        /// Gets or Sets EmailType2
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="emailType2", EmitDefaultValue=false)]
        public int? EmailType2 { get; set; }

        /// <summary>
        /// Gets or Sets PhoneType1
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="phoneType1", EmitDefaultValue=false)]
        public int? PhoneType1 { get; set; }

        /// <summary>
        /// Gets or Sets PhoneType2
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="phoneType2", EmitDefaultValue=false)]
        public int? PhoneType2 { get; set; }

        /// <summary>
        /// Gets or Sets PhoneType3
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="phoneType3", EmitDefaultValue=false)]
        public int? PhoneType3 { get; set; }

        /// <summary>
        /// Gets or Sets Comments
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="comments", EmitDefaultValue=false)]
        public string Comments { get; set; }

        /// <summary>
        /// Gets or Sets Addresses
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="addresses", EmitDefaultValue=false)]
        public List<CardsReadAddress> Addresses { get; set; }

        /// <summary>
        /// Gets or Sets FutureAddresses
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="futureAddresses", EmitDefaultValue=false)]
        public List<CardsReadAddress> FutureAddresses { get; set; }

        /// <summary>
        /// Gets or Sets WebAddresses
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="webAddresses", EmitDefaultValue=false)]
        public List<CardsReadWebAddress> WebAddresses { get; set; }

        /// <summary>
        /// Gets or Sets PhoneNumbers
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="phoneNumbers", EmitDefaultValue=false)]
        public List<CardsReadPhoneNumber> PhoneNumbers { get; set; }

        /// <summary>
        /// Gets or Sets Persons
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="persons", EmitDefaultValue=false)]
        public List<Guid> Persons { get; set; }

        /// <summary>
        /// Gets or Sets Fields
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="fields", EmitDefaultValue=false)]
        public List<CardsReadField> Fields { get; set; }

        /// <summary>
        /// Null when no account is present. Null is left out of the JSON.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="bankAccount", EmitDefaultValue=false)]
        public CardsReadBankAccount BankAccount { get; set; }

        /// <summary>
        /// Period during which FutureAddresses apply. Null when no such period is set.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="futureAddressSettings", EmitDefaultValue=false)]
        public CardsReadFutureAddressSettings FutureAddressSettings { get; set; }

        /// <summary>
        /// Null is left out of the JSON. Check for null before reading ABN or trustees.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="organisationDetails", EmitDefaultValue=false)]
        public CardsReadOrganisationDetails OrganisationDetails { get; set; }
    }
}
