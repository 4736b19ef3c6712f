using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    #region DataContracts

    /// <summary>
    /// A model for reading a fee as a line item on an invoice.<br />
    /// 30 Properties:<br />
    /// TransactionDate : DateTime<br />
    /// BillingDescription : String<br />
    /// customDescription : String<br />
    /// FeeHoursQuantity : Double<br />
    /// BillingMode : Int32<br />
    /// TransactionNumber : String<br />
    /// TotalIncTax : Double<br />
    /// TotalExTax : Double<br />
    /// Deleted : Boolean<br />
    /// RowVers : Int64<br />
    /// Timed : Boolean<br />
    /// DeletedDate : DateTime<br />
    /// FileNumberString : String<br />
    /// Count : Int32<br />
    /// TotalTax : Double<br />
    /// InclusiveTax : Boolean<br />
    /// TaxCodeId : Guid<br />
    /// Memo : String<br />
    /// CalculationMode : Int32<br />
    /// FeesCreatedByStaffId : Guid<br />
    /// AttributeFeesToStaffId : Guid<br />
    /// ExternalURL : String<br />
    /// ExternalJSON : String<br />
    /// WorkDoneByStaffInitials : String<br />
    /// FunctionGroupId : Guid<br />
    /// FeeId : Guid<br />
    /// InvoiceItemId : Guid<br />
    /// WorkDoneByStaffId : Guid<br />
    /// TaskCodeId : Guid<br />
    /// MatterId : Guid<br />
    /// </summary>
    [DataContract]
    public class FeeItemModel
    {

        /// <summary>
        /// Gets or sets the TransactionDate.
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Gets or sets the BillingDescription.
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue = false)]
        public string BillingDescription { get; set; }

        /// <summary>
        /// Gets or sets the customDescription.
        /// </summary>
        [DataMember(Name="customDescription", EmitDefaultValue = false)]
        public string CustomDescription { get; set; }

        /// <summary>
        /// Gets or sets the FeeHoursQuantity.
        /// </summary>
        [DataMember(Name="FeeHoursQuantity", EmitDefaultValue = false)]
        public double? FeeHoursQuantity { get; set; }

        /// <summary>
        /// Gets or sets the BillingMode.
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue = false)]
        public int? BillingMode { get; set; }

        /// <summary>
        /// Gets or sets the TransactionNumber.
        /// </summary>
        [DataMember(Name="TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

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
        /// Gets or sets the Deleted.
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Gets or sets the RowVers.
        /// </summary>
        [DataMember(Name="RowVers", EmitDefaultValue = false)]
        public long? RowVers { get; set; }

        /// <summary>
        /// Gets or sets the Timed.
        /// </summary>
        [DataMember(Name="Timed", EmitDefaultValue = false)]
        public bool? Timed { get; set; }

        /// <summary>
        /// Gets or sets the DeletedDate.
        /// </summary>
        [DataMember(Name="DeletedDate", EmitDefaultValue = false)]
        public DateTime? DeletedDate { get; set; }

        /// <summary>
        /// Gets or sets the FileNumberString.
        /// </summary>
        [DataMember(Name="FileNumberString", EmitDefaultValue = false)]
        public string FileNumberString { get; set; }

        /// <summary>
        /// Gets or sets the Count.
        /// </summary>
        [DataMember(Name="Count", EmitDefaultValue = false)]
        public int? Count { get; set; }

        /// <summary>
        /// Gets or sets the TotalTax.
        /// </summary>
        [DataMember(Name="TotalTax", EmitDefaultValue = false)]
        public double? TotalTax { get; set; }

        /// <summary>
        /// Gets or sets the InclusiveTax.
        /// </summary>
        [DataMember(Name="InclusiveTax", EmitDefaultValue = false)]
        public bool? InclusiveTax { get; set; }

        /// <summary>
        /// Gets or sets the TaxCodeId.
        /// </summary>
        [DataMember(Name="TaxCodeId", EmitDefaultValue = false)]
        public Guid? TaxCodeId { get; set; }

        /// <summary>
        /// Gets or sets the Memo.
        /// </summary>
        [DataMember(Name="Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        /// <summary>
        /// Gets or sets the CalculationMode.
        /// </summary>
        [DataMember(Name="CalculationMode", EmitDefaultValue = false)]
        public int? CalculationMode { get; set; }

        /// <summary>
        /// Gets or sets the FeesCreatedByStaffId.
        /// </summary>
        [DataMember(Name="FeesCreatedByStaffId", EmitDefaultValue = false)]
        public Guid? FeesCreatedByStaffId { get; set; }

        /// <summary>
        /// Gets or sets the AttributeFeesToStaffId.
        /// </summary>
        [DataMember(Name="AttributeFeesToStaffId", EmitDefaultValue = false)]
        public Guid? AttributeFeesToStaffId { get; set; }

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
        /// Gets or sets the WorkDoneByStaffInitials.
        /// </summary>
        [DataMember(Name="WorkDoneByStaffInitials", EmitDefaultValue = false)]
        public string WorkDoneByStaffInitials { get; set; }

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
        /// Gets or sets the InvoiceItemId.
        /// </summary>
        [DataMember(Name="InvoiceItemId", EmitDefaultValue = false)]
        public Guid? InvoiceItemId { get; set; }

        /// <summary>
        /// Gets or sets the WorkDoneByStaffId.
        /// </summary>
        [DataMember(Name="WorkDoneByStaffId", EmitDefaultValue = false)]
        public Guid? WorkDoneByStaffId { get; set; }

        /// <summary>
        /// Gets or sets the TaskCodeId.
        /// </summary>
        [DataMember(Name="TaskCodeId", EmitDefaultValue = false)]
        public Guid? TaskCodeId { get; set; }

        /// <summary>
        /// Gets or sets the MatterId.
        /// </summary>
        [DataMember(Name="MatterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }
    }
    #endregion

}
