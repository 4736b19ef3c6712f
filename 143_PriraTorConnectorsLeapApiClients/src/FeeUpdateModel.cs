using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    #region DataContracts

    /// <summary>
    /// A model for updating a fee.<br />
    /// 29 Properties:<br />
    /// BillingDescription : String<br />
    /// SecondsPerUnit : Int32<br />
    /// Deleted : Boolean<br />
    /// RateId : Int32<br />
    /// RatePerHour : Double<br />
    /// SecondsElapsed : Int32<br />
    /// FeeUnits : Int32<br />
    /// FeeHoursQuantity : Double<br />
    /// Timed : Boolean<br />
    /// CalculationMode : Int32<br />
    /// IncTax : Boolean<br />
    /// TotalIncTax : Double<br />
    /// TotalExTax : Double<br />
    /// TotalTax : Double<br />
    /// Memo : String<br />
    /// TransactionDate : DateTime<br />
    /// BillingMode : Int32<br />
    /// RowVersion : Int64<br />
    /// ExternalURL : String<br />
    /// ExternalJSON : String<br />
    /// SemaphoreGUID : Guid<br />
    /// DeletedDate : DateTime<br />
    /// FunctionGroupId : Guid<br />
    /// FeeId : Guid<br />
    /// MatterId : Guid<br />
    /// TaxCodeId : Guid<br />
    /// TaskCodeId : Guid<br />
    /// WorkDoneByStaffId : Guid<br />
    /// AttributeFeesToStaffId : Guid<br />
    /// </summary>
    [DataContract]
    public class FeeUpdateModel
    {

        /// <summary>
        /// Gets or sets the TransactionDate.
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Gets or sets the Deleted.
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Gets or sets the DeletedDate.
        /// </summary>
        [DataMember(Name="DeletedDate", EmitDefaultValue = false)]
        public DateTime? DeletedDate { get; set; }

        /// <summary>
        /// Gets or sets the RateId.
        /// </summary>
        [DataMember(Name="RateId", EmitDefaultValue = false)]
        public int? RateId { get; set; }

        /// <summary>
        /// Gets or sets the RatePerHour.
        /// </summary>
        [DataMember(Name="RatePerHour", EmitDefaultValue = false)]
        public double? RatePerHour { get; set; }

        /// <summary>
        /// Gets or sets the SecondsElapsed.
        /// </summary>
        [DataMember(Name="SecondsElapsed", EmitDefaultValue = false)]
        public int? SecondsElapsed { get; set; }

        /// <summary>
        /// Gets or sets the SecondsPerUnit.
        /// </summary>
        [DataMember(Name="SecondsPerUnit", EmitDefaultValue = false)]
        public int? SecondsPerUnit { get; set; }

        /// <summary>
        /// Gets or sets the FeeUnits.
        /// </summary>
        [DataMember(Name="FeeUnits", EmitDefaultValue = false)]
        public int? FeeUnits { get; set; }

        /// <summary>
        /// Gets or sets the FeeHoursQuantity.
        /// </summary>
        [DataMember(Name="FeeHoursQuantity", EmitDefaultValue = false)]
        public double? FeeHoursQuantity { get; set; }

        /// <summary>
        /// Gets or sets the Timed.
        /// </summary>
        [DataMember(Name="Timed", EmitDefaultValue = false)]
        public bool? Timed { get; set; }

        /// <summary>
        /// Gets or sets the CalculationMode.
        /// </summary>
        [DataMember(Name="CalculationMode", EmitDefaultValue = false)]
        public int? CalculationMode { get; set; }

        /// <summary>
        /// Gets or sets the IncTax.
        /// </summary>
        [DataMember(Name="IncTax", EmitDefaultValue = false)]
        public bool? IncTax { get; set; }

        /// <summary>
        /// Gets or sets the TotalIncTax.
        /// </summary>
        [DataMember(Name="TotalIncTax", EmitDefaultValue = false)]
        public double? TotalIncTax { get; set; }

        /// <summary>
        /// Gets or sets the TotalExTax.
        /// </summary>
        [DataMember(Name="TotalExTax", EmitDefaultValue = false)]
        public double? TotalExTax { get; set; }

        /// <summary>
        /// Gets or sets the TotalTax.
        /// </summary>
        [DataMember(Name="TotalTax", EmitDefaultValue = false)]
        public double? TotalTax { get; set; }

        /// <summary>
        /// Gets or sets the BillingDescription.
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue = false)]
        public string BillingDescription { get; set; }

        /// <summary>
        /// Gets or sets the Memo.
        /// </summary>
        [DataMember(Name="Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        /// <summary>
        /// Gets or sets the BillingMode.
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue = false)]
        public int? BillingMode { get; set; }

        /// <summary>
        /// Gets or sets the RowVersion.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// Gets or sets the ExternalURL.
        /// </summary>
        [DataMember(Name="ExternalURL", EmitDefaultValue = false)]
        public string ExternalURL { get; set; }

        /// <summary>
        /// Gets or sets the ExternalJSON.
        /// </summary>
        [DataMember(Name="ExternalJSON", EmitDefaultValue = false)]
        public string ExternalJSON { get; set; }

        /// <summary>
        /// Gets or sets the SemaphoreGUID.
        /// </summary>
        [DataMember(Name="SemaphoreGUID", EmitDefaultValue = false)]
        public Guid? SemaphoreGUID { get; set; }

        /// <summary>
        /// Gets or sets the FunctionGroupId.
        /// </summary>
        [DataMember(Name="FunctionGroupId", EmitDefaultValue = false)]
        public Guid? FunctionGroupId { get; set; }

        /// <summary>
        /// Gets or sets the FeeId.
        /// </summary>
        [DataMember(Name="FeeId", EmitDefaultValue = false)]
        public Guid? FeeId { get; set; }

        /// <summary>
        /// Gets or sets the MatterId.
        /// </summary>
        [DataMember(Name="MatterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Gets or sets the TaxCodeId.
        /// </summary>
        [DataMember(Name="TaxCodeId", EmitDefaultValue = false)]
        public Guid? TaxCodeId { get; set; }

        /// <summary>
        /// Gets or sets the TaskCodeId.
        /// </summary>
        [DataMember(Name="TaskCodeId", EmitDefaultValue = false)]
        public Guid? TaskCodeId { get; set; }

        /// <summary>
        /// Gets or sets the WorkDoneByStaffId.
        /// </summary>
        [DataMember(Name="WorkDoneByStaffId", EmitDefaultValue = false)]
        public Guid? WorkDoneByStaffId { get; set; }

        /// <summary>
        /// Gets or sets the AttributeFeesToStaffId.
        /// </summary>
        [DataMember(Name="AttributeFeesToStaffId", EmitDefaultValue = false)]
        public Guid? AttributeFeesToStaffId { get; set; }
    }
    #endregion

}
