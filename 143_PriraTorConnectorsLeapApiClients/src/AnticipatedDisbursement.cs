using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{

    /// <summary>
    /// An anticipated disbursement line. Its member is named RowVers, not RowVersion as in the
    /// other models, and that wire name must be kept as is.
    /// </summary>
    [DataContract]
    public class AnticipatedDisbursement
    {

        /// <summary>
        /// Gets or Sets InvoiceItemGUID
        /// </summary>
        [DataMember(Name = "InvoiceItemGUID", EmitDefaultValue = false)]
        public Guid? InvoiceItemGUID { get; set; }

        /// <summary>
        /// Gets or Sets AnticipatedDisbursementGUID
        /// </summary>
        [DataMember(Name = "AnticipatedDisbursementGUID", EmitDefaultValue = false)]
        public Guid? AnticipatedDisbursementGUID { get; set; }

        /// <summary>
        /// Gets or Sets TaxCodeGUID
        /// </summary>
        [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
        public Guid? TaxCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets AmountExTax
        /// </summary>
        [DataMember(Name = "AmountExTax", EmitDefaultValue = false)]
        public double? AmountExTax { get; set; }

        /// <summary>
        /// Gets or Sets AmountIncTax
        /// </summary>
        [DataMember(Name = "AmountIncTax", EmitDefaultValue = false)]
        public double? AmountIncTax { get; set; }

        /// <summary>
        /// Gets or Sets AmountTax
        /// </summary>
        [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
        public double? AmountTax { get; set; }

        /// <summary>
        /// Gets or Sets RowVers
        /// </summary>
        [DataMember(Name = "RowVers", EmitDefaultValue = false)]
        public long? RowVers { get; set; }

        /// <summary>
        /// Gets or Sets StaffGUID
        /// </summary>
        [DataMember(Name = "StaffGUID", EmitDefaultValue = false)]
        public Guid? StaffGUID { get; set; }

        /// <summary>
        /// Gets or Sets TaxSplits
        /// </summary>
        [DataMember(Name = "TaxSplits", EmitDefaultValue = false)]
        public List<InvoiceItemsTaxSplitLADSO> TaxSplits { get; set; }

    }
}
