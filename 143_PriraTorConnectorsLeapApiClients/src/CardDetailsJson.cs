/*
 * Describes one card as a flat data contract: text and nullable values sit beside lists of people,
 * phone numbers, web addresses, original and alternative addresses, trustees, related tables and
 * documents, plus address settings, a bank account and a registered office. Because the class is
 * marked DataContract, both the data-contract serializer and Json.NET bind only the DataMember
 * properties, each under its given wire name. EmitDefaultValue=false drops every null member from
 * the output, so an unset property never appears as an explicit null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Json.NET treats a DataContract class as opt-in, so a property added here without a
    /// DataMember attribute is neither read nor written. For nullable and reference members the
    /// default is null, so IsSupplier = false is still sent while IsSupplier = null is left out.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardDetailsJson
    { 
        /// <summary>
        /// Gets or Sets PersonList
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="personList", EmitDefaultValue=false)]
        public List<PeopleJson> PersonList { get; set; }

        /// <summary>
        /// The wire key carries two leading underscores; a payload using plain "firmId" would leave
        /// this property null, since binding goes by the DataMember name.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="__firmId", EmitDefaultValue=false)]
        public string FirmId { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Nullable so that three states survive: true, false and absent. Only null is skipped on
        /// output, because null, not false, is the default of bool?.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="isSupplier", EmitDefaultValue=false)]
        public bool? IsSupplier { get; set; }

        /// <summary>
        /// Held as free text, unlike the TypeEnum used by CardsReadCard, so any value the service
        /// sends is accepted here without being checked against a fixed set.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets FullName
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="fullName", EmitDefaultValue=false)]
        public string FullName { get; set; }

        /// <summary>
        /// A Version of 0 is still written, since only null counts as the default for int?.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="version", EmitDefaultValue=false)]
        public int? Version { get; set; }

        /// <summary>
        /// Gets or Sets PhoneNumberList
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="phoneNumberList", EmitDefaultValue=false)]
        public List<PhoneNumberJson> PhoneNumberList { get; set; }

        /// <summary>
        /// Gets or Sets WebAddressList
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="webAddressList", EmitDefaultValue=false)]
        public List<WebAddressJson> WebAddressList { get; set; }

        /// <summary>
        /// Gets or Sets OriginalAddressList
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="originalAddressList", EmitDefaultValue=false)]
        public List<AddressJson> OriginalAddressList { get; set; }

        /// <summary>
        /// Gets or Sets AlternativeAddressList
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="alternativeAddressList", EmitDefaultValue=false)]
        public List<FutureAddressJson> AlternativeAddressList { get; set; }

        /// <summary>
        /// Gets or Sets AlternativeAddressSettings
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="alternativeAddressSettings", EmitDefaultValue=false)]
        public FutureAddressSettings AlternativeAddressSettings { get; set; }

        /// <summary>
        /// Gets or Sets OriginalAddressSettings
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="originalAddressSettings", EmitDefaultValue=false)]
        public AddressSettings OriginalAddressSettings { get; set; }

        /// <summary>
        /// Gets or Sets TrusteeList
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="trusteeList", EmitDefaultValue=false)]
        public List<TrusteeJson> TrusteeList { get; set; }

        /// <summary>
        /// Gets or Sets BankAccount
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="bankAccount", EmitDefaultValue=false)]
        public BankAccountJson BankAccount { get; set; }

        /// <summary>
        /// Gets or Sets RelatedTables
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="relatedTables", EmitDefaultValue=false)]
        public List<CardLayoutJson> RelatedTables { get; set; }

        /// <summary>
        /// Omitted from output only when null; an empty list is not a default value, so it is
        /// written as an empty array.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="documents", EmitDefaultValue=false)]
        public List<DocumentOnCard> Documents { get; set; }

        /// <summary>
        /// Same three-state pattern as IsSupplier: an explicit false is sent, while null leaves the
        /// key out.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="marketingConsent", EmitDefaultValue=false)]
        public bool? MarketingConsent { get; set; }

        [System.Runtime.Serialization.DataMember(Name="shortName", EmitDefaultValue=false)]
        public string ShortName { get; set; }

        [System.Runtime.Serialization.DataMember(Name="tradingNameTrustName", EmitDefaultValue=false)]
        public string TradingNameTrustName { get; set; }

        [System.Runtime.Serialization.DataMember(Name="tradingTitle", EmitDefaultValue=false)]
        public string TradingTitle { get; set; }

        [System.Runtime.Serialization.DataMember(Name="acn", EmitDefaultValue=false)]
        public string Acn { get; set; }

        [System.Runtime.Serialization.DataMember(Name="acnArbnEtc", EmitDefaultValue=false)]
        public string AcnArbnEtc { get; set; }

        [System.Runtime.Serialization.DataMember(Name="businessType", EmitDefaultValue=false)]
        public string BusinessType { get; set; }

        [System.Runtime.Serialization.DataMember(Name="companyTitle", EmitDefaultValue=false)]
        public string CompanyTitle { get; set; }

        [System.Runtime.Serialization.DataMember(Name="companyOwnerName", EmitDefaultValue=false)]
        public string CompanyOwnerName { get; set; }

        [System.Runtime.Serialization.DataMember(Name="comments", EmitDefaultValue=false)]
        public string Comments { get; set; }

        /// <summary>
        /// DateOfTrust is a string rather than a DateTime, so its format is whatever the service
        /// supplies and no date conversion happens during deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="dateOfTrust", EmitDefaultValue=false)]
        public string DateOfTrust { get; set; }

        [System.Runtime.Serialization.DataMember(Name="title", EmitDefaultValue=false)]
        public string Title { get; set; }

        [System.Runtime.Serialization.DataMember(Name="useDefaultTitle", EmitDefaultValue=false)]
        public string UseDefaultTitle { get; set; }

        [System.Runtime.Serialization.DataMember(Name="dear", EmitDefaultValue=false)]
        public string Dear { get; set; }

        [System.Runtime.Serialization.DataMember(Name="useDefaultDear", EmitDefaultValue=false)]
        public string UseDefaultDear { get; set; }

        [System.Runtime.Serialization.DataMember(Name="soleDirectorCompany", EmitDefaultValue=false)]
        public string SoleDirectorCompany { get; set; }

        [System.Runtime.Serialization.DataMember(Name="trustStatus", EmitDefaultValue=false)]
        public string TrustStatus { get; set; }

        [System.Runtime.Serialization.DataMember(Name="abn", EmitDefaultValue=false)]
        public string Abn { get; set; }

        [System.Runtime.Serialization.DataMember(Name="asicKey", EmitDefaultValue=false)]
        public string AsicKey { get; set; }

        /// <summary>
        /// A nested object under "regOffice"; when it is null the whole object is omitted rather
        /// than written as an empty one.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="regOffice", EmitDefaultValue=false)]
        public RegisteredOfficeJson RegOffice { get; set; }

        [System.Runtime.Serialization.DataMember(Name="useFriendlyDear", EmitDefaultValue=false)]
        public string UseFriendlyDear { get; set; }

        /// <summary>
        /// Another underscore-prefixed wire key; ClassName and Id read "__className" and "__id", so
        /// the C# names do not match the JSON keys literally.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="__className", EmitDefaultValue=false)]
        public string ClassName { get; set; }

        /// <summary>
        /// Id is kept as a string, not a Guid like the cardId on CardsReadCard, so no GUID format
        /// is enforced when it is read.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="__id", EmitDefaultValue=false)]
        public string Id { get; set; }
    }
}
