/*
 * Models a recurring matter as a data contract that nests many other contract types. These are the
 * file, financial, staff, title, description, substitution, referrer card and ACL objects, plus
 * lists of definable tables, critical dates, pending precedents, custom fields and calculations.
 * Serialization is opt-in through DataMember, and every member sets EmitDefaultValue to false.
 * Null references and unset nullable values are therefore skipped on write, while zero, false and
 * empty lists are still sent. The class holds no logic, and a section missing from the payload
 * leaves its property null rather than an empty object.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class RecurringMatter
    {
        [DataMember(Name = "definableTables", EmitDefaultValue = false)]
        public List<RecurringMatterDefinableTable> DefinableTables { get; set; }

        [DataMember(Name = "comments", EmitDefaultValue = false)]
        public string Comments { get; set; }

        /// <summary>
        /// The property name has a leading underscore, but the Name argument fixes the wire name as
        /// file, so renaming the property does not change the JSON.
        /// </summary>
        [DataMember(Name = "file", EmitDefaultValue = false)]
        public RecurringMatterMatterFile _File { get; set; }

        [DataMember(Name = "matterTypeMatterTypeId", EmitDefaultValue = false)]
        public string MatterTypeMatterTypeId { get; set; }

        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public int? DeleteCode { get; set; }

        [DataMember(Name = "noFileCreated", EmitDefaultValue = false)]
        public bool? NoFileCreated { get; set; }

        [DataMember(Name = "financial", EmitDefaultValue = false)]
        public RecurringMatterFinancial Financial { get; set; }

        [DataMember(Name = "dataVersion", EmitDefaultValue = false)]
        public string DataVersion { get; set; }

        [DataMember(Name = "staff", EmitDefaultValue = false)]
        public RecurringMatterStaff Staff { get; set; }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public string Type { get; set; }

        [DataMember(Name = "state", EmitDefaultValue = false)]
        public string State { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public RecurringMatterTitle Title { get; set; }

        [DataMember(Name = "substitution", EmitDefaultValue = false)]
        public RecurringMatterSubstitution Substitution { get; set; }

        [DataMember(Name = "customDescription", EmitDefaultValue = false)]
        public string CustomDescription { get; set; }

        [DataMember(Name = "autoCustomDescription", EmitDefaultValue = false)]
        public bool? AutoCustomDescription { get; set; }

        [DataMember(Name = "criticalDates", EmitDefaultValue = false)]
        public List<RecurringMatterCriticalDate> CriticalDates { get; set; }

        [DataMember(Name = "status", EmitDefaultValue = false)]
        public string Status { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public RecurringMatterDescription Description { get; set; }

        /// <summary>
        /// Stored only as a Guid, whereas ReferrerCard further down is a full nested object.
        /// </summary>
        [DataMember(Name = "debtorCard", EmitDefaultValue = false)]
        public Guid? DebtorCard { get; set; }

        [DataMember(Name = "pendingPrecedents", EmitDefaultValue = false)]
        public List<RecurringMatterPendingPrecedent> PendingPrecedents { get; set; }

        /// <summary>
        /// A plain double with no range check; nothing here keeps it between 0 and 100.
        /// </summary>
        [DataMember(Name = "percentageComplete", EmitDefaultValue = false)]
        public double? PercentageComplete { get; set; }

        [DataMember(Name = "referrer", EmitDefaultValue = false)]
        public string Referrer { get; set; }

        [DataMember(Name = "workObtained", EmitDefaultValue = false)]
        public string WorkObtained { get; set; }

        /// <summary>
        /// InvoiceFixed and InvoiceFixedAmount are independent members; the class neither clears
        /// nor requires the amount based on this flag.
        /// </summary>
        [DataMember(Name = "invoiceFixed", EmitDefaultValue = false)]
        public bool? InvoiceFixed { get; set; }

        [DataMember(Name = "invoiceFixedAmount", EmitDefaultValue = false)]
        public double? InvoiceFixedAmount { get; set; }

        [DataMember(Name = "filemanStatus", EmitDefaultValue = false)]
        public string FilemanStatus { get; set; }

        [DataMember(Name = "referrerCard", EmitDefaultValue = false)]
        public RecurringMatterReferrerCard ReferrerCard { get; set; }

        [DataMember(Name = "debtorNote", EmitDefaultValue = false)]
        public string DebtorNote { get; set; }

        [DataMember(Name = "taxFree", EmitDefaultValue = false)]
        public bool? TaxFree { get; set; }

        /// <summary>
        /// A null Acl drops the whole acl field, while an Acl whose Enabled is null is written as
        /// an empty object.
        /// </summary>
        [DataMember(Name = "acl", EmitDefaultValue = false)]
        public RecurringMatterACL Acl { get; set; }

        /// <summary>
        /// A null list is omitted, but an empty list is sent as an empty array, so callers can
        /// clear entries by sending an empty list instead of null.
        /// </summary>
        [DataMember(Name = "customFields", EmitDefaultValue = false)]
        public List<RecurringMatterCustomField> CustomFields { get; set; }

        /// <summary>
        /// Each entry pairs a field id with a string result; the list is kept as received and is
        /// not indexed by field id.
        /// </summary>
        [DataMember(Name = "calculations", EmitDefaultValue = false)]
        public List<RecurringMatterCalculation> Calculations { get; set; }

    }
}
