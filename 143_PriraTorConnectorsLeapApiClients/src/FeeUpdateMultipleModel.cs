using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Request body for updating several fees on one matter in a single call. Every member is
    /// nullable with EmitDefaultValue off, so any member left null is left out of the JSON rather
    /// than sent as null. The wire names keep the service's PascalCase with the GUID suffix, so
    /// renaming a property in C# does not change the payload, but editing a DataMember name does.
    /// WarningAcknowledgments holds nullable ints, so a list may carry null entries.
    /// </summary>
    [DataContract]
    public class FeeUpdateMultipleModel
    {
        /// <summary>
        /// Gets or Sets FeeList
        /// </summary>
        [DataMember(Name="FeeList", EmitDefaultValue=false)]
        public List<FeeUpdateMultipleItemModel> FeeList { get; set; }

        /// <summary>
        /// Gets or Sets MatterGUID
        /// </summary>
        [DataMember(Name="MatterGUID", EmitDefaultValue=false)]
        public Guid? MatterGUID { get; set; }

        /// <summary>
        /// Gets or Sets TaskCodeGUID
        /// </summary>
        [DataMember(Name="TaskCodeGUID", EmitDefaultValue=false)]
        public Guid? TaskCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets TaxCodeGUID
        /// </summary>
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets Deleted
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Gets or Sets DeletedDate
        /// </summary>
        [DataMember(Name="DeletedDate", EmitDefaultValue=false)]
        public DateTime? DeletedDate { get; set; }

        /// <summary>
        /// Gets or Sets BillingMode
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }

        /// <summary>
        /// Gets or Sets WorkDoneByStaffGUID
        /// </summary>
        [DataMember(Name="WorkDoneByStaffGUID", EmitDefaultValue=false)]
        public Guid? WorkDoneByStaffGUID { get; set; }

        /// <summary>
        /// Gets or Sets MatterSourceList
        /// </summary>
        [DataMember(Name="MatterSourceList", EmitDefaultValue=false)]
        public List<MatterSourceList> MatterSourceList { get; set; }

        /// <summary>
        /// Gets or Sets WarningAcknowledgments
        /// </summary>
        [DataMember(Name="WarningAcknowledgments", EmitDefaultValue=false)]
        public List<int?> WarningAcknowledgments { get; set; }
    }
}
