using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    #region DataContracts

    /// <summary>
    /// A model for task codes related to fees.<br />
    /// 14 Properties:<br />
    /// TaskCodeId : Guid<br />
    /// TaxCodeId : Guid<br />
    /// NameFileAs : String<br />
    /// BillingDescription : String<br />
    /// GroupOnInvoice : Boolean<br />
    /// Deleted : Boolean<br />
    /// AmountRate : Double<br />
    /// InclusiveTax : Boolean<br />
    /// RateId : Int32<br />
    /// Timed : Boolean<br />
    /// CalculationMode : Int32<br />
    /// CalculationScript : String<br />
    /// ImportedFrom : String<br />
    /// BillingMode : Int32<br />
    /// </summary>
    [DataContract]
    public class FeeTaskCode
    {

        /// <summary>
        /// Gets or sets the TaskCodeId.
        /// </summary>
        [DataMember(Name="TaskCodeId", EmitDefaultValue = false)]
        public Guid? TaskCodeId { get; set; }

        /// <summary>
        /// Gets or sets the TaxCodeId.
        /// </summary>
        [DataMember(Name="TaxCodeId", EmitDefaultValue = false)]
        public Guid? TaxCodeId { get; set; }

        /// <summary>
        /// Gets or sets the NameFileAs.
        /// </summary>
        [DataMember(Name="NameFileAs", EmitDefaultValue = false)]
        public string NameFileAs { get; set; }

        /// <summary>
        /// Gets or sets the BillingDescription.
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue = false)]
        public string BillingDescription { get; set; }

        /// <summary>
        /// Gets or sets the GroupOnInvoice.
        /// </summary>
        [DataMember(Name="GroupOnInvoice", EmitDefaultValue = false)]
        public bool? GroupOnInvoice { get; set; }

        /// <summary>
        /// Gets or sets the Deleted.
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Gets or sets the AmountRate.
        /// </summary>
        [DataMember(Name="AmountRate", EmitDefaultValue = false)]
        public double? AmountRate { get; set; }

        /// <summary>
        /// Gets or sets the InclusiveTax.
        /// </summary>
        [DataMember(Name="InclusiveTax", EmitDefaultValue = false)]
        public bool? InclusiveTax { get; set; }

        /// <summary>
        /// Gets or sets the RateId.
        /// </summary>
        [DataMember(Name="RateId", EmitDefaultValue = false)]
        public int? RateId { get; set; }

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
        /// Gets or sets the CalculationScript.
        /// </summary>
        [DataMember(Name="CalculationScript", EmitDefaultValue = false)]
        public string CalculationScript { get; set; }

        /// <summary>
        /// Gets or sets the ImportedFrom.
        /// </summary>
        [DataMember(Name="ImportedFrom", EmitDefaultValue = false)]
        public string ImportedFrom { get; set; }

        /// <summary>
        /// Gets or sets the BillingMode.
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue = false)]
        public int? BillingMode { get; set; }
    }
    #endregion

}
