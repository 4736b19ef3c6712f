/*
 * Maps the full JSON record of a single matter, mixing plain strings with nested contracts for
 * access control, accounting, archive and substitution data, plus a dictionary of critical dates.
 * Staff, referrer and card references are carried as strings rather than Guid, so this type
 * accepts any text in those keys without parsing it. Keys that start with a double underscore,
 * such as __firmId, __className, __id and __substitution, are bound to properties without the
 * underscores, so the Name string, not the property name, decides what is read and written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterJson 
    {
        [DataMember(Name = "__firmId", EmitDefaultValue = false)]
        public string? FirmId { get; set; }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public string? Type { get; set; }

        [DataMember(Name = "typeAlias", EmitDefaultValue = false)]
        public string? TypeAlias { get; set; }

        [DataMember(Name = "matterTypeId", EmitDefaultValue = false)]
        public string? MatterTypeId { get; set; }

        [DataMember(Name = "fileNumber", EmitDefaultValue = false)]
        public string? FileNumber { get; set; }

        [DataMember(Name = "credit", EmitDefaultValue = false)]
        public string? Credit { get; set; }

        [DataMember(Name = "personResponsible", EmitDefaultValue = false)]
        public string? PersonResponsible { get; set; }

        [DataMember(Name = "personActing", EmitDefaultValue = false)]
        public string? PersonActing { get; set; }

        [DataMember(Name = "personAssisting", EmitDefaultValue = false)]
        public string? PersonAssisting { get; set; }

        [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
        public string? StaffInitials { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string? Title { get; set; }

        /// <summary>
        /// Acl, Accounting, Archive and Substitution are nested contracts that are decoded
        /// recursively; each is null when its key is absent, so reach into them only after a null
        /// check.
        /// </summary>
        [DataMember(Name = "acl", EmitDefaultValue = false)]
        public AclJson? Acl { get; set; }

        /// <summary>
        /// CriticalDates maps each string key to one CriticalDate. A missing key leaves the whole
        /// dictionary null, and duplicate keys in the payload cannot both survive in a Dictionary.
        /// </summary>
        [DataMember(Name = "criticalDates", EmitDefaultValue = false)]
        public Dictionary<string, CriticalDate>? CriticalDates { get; set; }

        [DataMember(Name = "referrerCardId", EmitDefaultValue = false)]
        public string? ReferrerCardId { get; set; }

        [DataMember(Name = "referrerPersonId", EmitDefaultValue = false)]
        public string? ReferrerPersonId { get; set; }

        /// <summary>
        /// DeleteCode is a raw integer code with no mapping in this type; a 0 is still emitted,
        /// because only null counts as the default for int?.
        /// </summary>
        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public int? DeleteCode { get; set; }

        [DataMember(Name = "accounting", EmitDefaultValue = false)]
        public MatterAccountingJson? Accounting { get; set; }

        [DataMember(Name = "archive", EmitDefaultValue = false)]
        public MatterArchiveJson? Archive { get; set; }

        [DataMember(Name = "fileLocation", EmitDefaultValue = false)]
        public string? FileLocation { get; set; }

        /// <summary>
        /// DefinableTableList and CardList hold bare string entries; an absent key gives null,
        /// while an empty JSON array gives an empty list.
        /// </summary>
        [DataMember(Name = "definableTableList", EmitDefaultValue = false)]
        public List<string>? DefinableTableList { get; set; }

        [DataMember(Name = "cardList", EmitDefaultValue = false)]
        public List<string>? CardList { get; set; }

        [DataMember(Name = "state", EmitDefaultValue = false)]
        public string? State { get; set; }

        /// <summary>
        /// RecordVersion is a 32-bit int, unlike the long row versions on the listing types, so a
        /// value beyond int range fails to read here.
        /// </summary>
        [DataMember(Name = "recordVersion", EmitDefaultValue = false)]
        public int? RecordVersion { get; set; }

        [DataMember(Name = "baseRecurringMatter", EmitDefaultValue = false)]
        public string? BaseRecurringMatter { get; set; }

        [DataMember(Name = "workObtained", EmitDefaultValue = false)]
        public string? WorkObtained { get; set; }

        [DataMember(Name = "titleClient", EmitDefaultValue = false)]
        public string? TitleClient { get; set; }

        [DataMember(Name = "clientPrefix", EmitDefaultValue = false)]
        public string? ClientPrefix { get; set; }

        [DataMember(Name = "clientSuffix", EmitDefaultValue = false)]
        public string? ClientSuffix { get; set; }

        [DataMember(Name = "otherPrefix", EmitDefaultValue = false)]
        public string? OtherPrefix { get; set; }

        [DataMember(Name = "otherSuffix", EmitDefaultValue = false)]
        public string? OtherSuffix { get; set; }

        [DataMember(Name = "clientDefault", EmitDefaultValue = false)]
        public string? ClientDefault { get; set; }

        [DataMember(Name = "otherDefault", EmitDefaultValue = false)]
        public string? OtherDefault { get; set; }

        [DataMember(Name = "notificationStatus", EmitDefaultValue = false)]
        public string? NotificationStatus { get; set; }

        /// <summary>
        /// The three onlyAllow fields, like Credit and PercentageComplete, are strings rather than
        /// bool or number, so whatever text is sent is kept verbatim and calling code does any
        /// interpretation.
        /// </summary>
        [DataMember(Name = "onlyAllowPersonResponsible", EmitDefaultValue = false)]
        public string? OnlyAllowPersonResponsible { get; set; }

        [DataMember(Name = "onlyAllowPersonActing", EmitDefaultValue = false)]
        public string? OnlyAllowPersonActing { get; set; }

        [DataMember(Name = "onlyAllowPersonAssisting", EmitDefaultValue = false)]
        public string? OnlyAllowPersonAssisting { get; set; }

        [DataMember(Name = "percentageComplete", EmitDefaultValue = false)]
        public string? PercentageComplete { get; set; }

        [DataMember(Name = "billingMethod", EmitDefaultValue = false)]
        public string? BillingMethod { get; set; }

        /// <summary>
        /// AutoCustomDescription is the only bool in this record; because its type is bool?, false
        /// is still written and only an unset value is dropped.
        /// </summary>
        [DataMember(Name = "autoCustomDescription", EmitDefaultValue = false)]
        public bool? AutoCustomDescription { get; set; }

        [DataMember(Name = "__className", EmitDefaultValue = false)]
        public string? ClassName { get; set; }

        [DataMember(Name = "__id", EmitDefaultValue = false)]
        public string? Id { get; set; }

        [DataMember(Name = "__substitution", EmitDefaultValue = false)]
        public SubstitutionJson? Substitution { get; set; }
    }
}
