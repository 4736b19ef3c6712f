using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    #region DataContracts

    /// <summary>
    /// A model for reading a fee.<br />
    /// 51 Properties:<br />
    /// TransactionDate : DateTime<br />
    /// TransactionNumber : String<br />
    /// Deleted : Boolean<br />
    /// DeletedDate : DateTime<br />
    /// DeletedDetails : String<br />
    /// RateId : Int32<br />
    /// RatePerHour : Double<br />
    /// SecondsElapsed : Int32<br />
    /// SecondsPerUnit : Int32<br />
    /// FeeUnits : Int32<br />
    /// FeeHoursQuantity : Double<br />
    /// Timed : Boolean<br />
    /// CalculationMode : Int32<br />
    /// IncTax : Boolean<br />
    /// TotalIncTax : Double<br />
    /// TotalExTax : Double<br />
    /// TotalTax : Double<br />
    /// BillingDescription : String<br />
    /// Memo : String<br />
    /// BillingMode : Int32<br />
    /// RowVersion : Int64<br />
    /// TaxCode : String<br />
    /// TaskName : String<br />
    /// InvoiceTransactionNumber : String<br />
    /// RecordVersion : Int32<br />
    /// LAActivityTypeCode : String<br />
    /// LABillingStage : Int32<br />
    /// MatterBillingMode : Int32<br />
    /// LAAdjFeePercent : Double<br />
    /// LACourtType : String<br />
    /// LAActivityTypeDescription : String<br />
    /// LAMedSessionAmt : Int32<br />
    /// LAMedTime : Int32<br />
    /// LACCCaseNo : String<br />
    /// LACCOffenceClass : String<br />
    /// LACCTrialTypeID : String<br />
    /// LACCTrialLenInDays : String<br />
    /// LACCPPE : String<br />
    /// LACCNumberOfDefendants : String<br />
    /// LACCCommitalForTrial : String<br />
    /// LACCTrialStartDate : String<br />
    /// LACCTrialEndDate : String<br />
    /// ExternalURL : String<br />
    /// ExternalJSON : String<br />
    /// FunctionGroupId : Guid<br />
    /// FeeId : Guid<br />
    /// MatterId : Guid<br />
    /// TaxCodeId : Guid<br />
    /// TaskCodeId : Guid<br />
    /// WorkDoneByStaffId : Guid<br />
    /// InvoiceId : Guid<br />
    /// </summary>
    [DataContract]
    public class FeeReadModel
    {

        /// <summary>
        /// Gets or sets the TransactionDate.
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Gets or sets the TransactionNumber.
        /// </summary>
        [DataMember(Name="TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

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
        /// Gets or sets the DeletedDetails.
        /// </summary>
        [DataMember(Name="DeletedDetails", EmitDefaultValue = false)]
        public string DeletedDetails { get; set; }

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
        /// Gets or sets the TaxCode.
        /// </summary>
        [DataMember(Name="TaxCode", EmitDefaultValue = false)]
        public string TaxCode { get; set; }

        /// <summary>
        /// Gets or sets the TaskName.
        /// </summary>
        [DataMember(Name="TaskName", EmitDefaultValue = false)]
        public string TaskName { get; set; }

        /// <summary>
        /// Gets or sets the InvoiceTransactionNumber.
        /// </summary>
        [DataMember(Name="InvoiceTransactionNumber", EmitDefaultValue = false)]
        public string InvoiceTransactionNumber { get; set; }

        /// <summary>
        /// Gets or sets the RecordVersion.
        /// </summary>
        [DataMember(Name="RecordVersion", EmitDefaultValue = false)]
        public int? RecordVersion { get; set; }

        /// <summary>
        /// Gets or sets the LAActivityTypeCode.
        /// </summary>
        [DataMember(Name="LAActivityTypeCode", EmitDefaultValue = false)]
        public string LAActivityTypeCode { get; set; }

        /// <summary>
        /// Gets or sets the LABillingStage.
        /// </summary>
        [DataMember(Name="LABillingStage", EmitDefaultValue = false)]
        public int? LABillingStage { get; set; }

        /// <summary>
        /// Gets or sets the MatterBillingMode.
        /// </summary>
        [DataMember(Name="MatterBillingMode", EmitDefaultValue = false)]
        public int? MatterBillingMode { get; set; }

        /// <summary>
        /// Gets or sets the LAAdjFeePercent.
        /// </summary>
        [DataMember(Name="LAAdjFeePercent", EmitDefaultValue = false)]
        public double? LAAdjFeePercent { get; set; }

        /// <summary>
        /// Gets or sets the LACourtType.
        /// </summary>
        [DataMember(Name="LACourtType", EmitDefaultValue = false)]
        public string LACourtType { get; set; }

        /// <summary>
        /// Gets or sets the LAActivityTypeDescription.
        /// </summary>
        [DataMember(Name="LAActivityTypeDescription", EmitDefaultValue = false)]
        public string LAActivityTypeDescription { get; set; }

        /// <summary>
        /// Gets or sets the LAMedSessionAmt.
        /// </summary>
        [DataMember(Name="LAMedSessionAmt", EmitDefaultValue = false)]
        public int? LAMedSessionAmt { get; set; }

        /// <summary>
        /// Gets or sets the LAMedTime.
        /// </summary>
        [DataMember(Name="LAMedTime", EmitDefaultValue = false)]
        public int? LAMedTime { get; set; }

        /// <summary>
        /// Gets or sets the LACCCaseNo.
        /// </summary>
        [DataMember(Name="LACCCaseNo", EmitDefaultValue = false)]
        public string LACCCaseNo { get; set; }

        /// <summary>
        /// Gets or sets the LACCOffenceClass.
        /// </summary>
        [DataMember(Name="LACCOffenceClass", EmitDefaultValue = false)]
        public string LACCOffenceClass { get; set; }

        /// <summary>
        /// Gets or sets the LACCTrialTypeID.
        /// </summary>
        [DataMember(Name="LACCTrialTypeID", EmitDefaultValue = false)]
        public string LACCTrialTypeID { get; set; }

        /// <summary>
        /// Gets or sets the LACCTrialLenInDays.
        /// </summary>
        [DataMember(Name="LACCTrialLenInDays", EmitDefaultValue = false)]
        public string LACCTrialLenInDays { get; set; }

        /// <summary>
        /// Gets or sets the LACCPPE.
        /// </summary>
        [DataMember(Name="LACCPPE", EmitDefaultValue = false)]
        public string LACCPPE { get; set; }

        /// <summary>
        /// Gets or sets the LACCNumberOfDefendants.
        /// </summary>
        [DataMember(Name="LACCNumberOfDefendants", EmitDefaultValue = false)]
        public string LACCNumberOfDefendants { get; set; }

        /// <summary>
        /// Gets or sets the LACCCommitalForTrial.
        /// </summary>
        [DataMember(Name="LACCCommitalForTrial", EmitDefaultValue = false)]
        public string LACCCommitalForTrial { get; set; }

        /// <summary>
        /// Gets or sets the LACCTrialStartDate.
        /// </summary>
        [DataMember(Name="LACCTrialStartDate", EmitDefaultValue = false)]
        public string LACCTrialStartDate { get; set; }

        /// <summary>
        /// Gets or sets the LACCTrialEndDate.
        /// </summary>
        [DataMember(Name="LACCTrialEndDate", EmitDefaultValue = false)]
        public string LACCTrialEndDate { get; set; }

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
        /// Gets or sets the InvoiceId.
        /// </summary>
        [DataMember(Name="InvoiceId", EmitDefaultValue = false)]
        public Guid? InvoiceId { get; set; }
    }
    #endregion

}
