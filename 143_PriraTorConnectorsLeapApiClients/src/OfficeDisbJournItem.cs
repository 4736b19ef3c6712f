using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// An office disbursement journal line. Its keys are PascalCase. The amounts are doubles, and
    /// nothing in this class checks that AmountIncTax equals AmountExTax plus AmountTax, for
    /// example 100 + 10 = 110.
    /// </summary>
    [DataContract]
    public class OfficeDisbJournItem {
        /// <summary>
        /// The associated invoice item row identifier.
        /// </summary>
        /// <value>The associated invoice item row identifier.</value>
        [DataMember(Name="InvoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }

        /// <summary>
        /// The associated office journal item structure identifier.
        /// </summary>
        /// <value>The associated office journal item structure identifier.</value>
        [DataMember(Name="OfficeDJItemGUID", EmitDefaultValue=false)]
        public Guid? OfficeDJItemGUID { get; set; }

        /// <summary>
        /// The associated tax code row identifier.
        /// </summary>
        /// <value>The associated tax code row identifier.</value>
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }

        /// <summary>
        /// The the &#39;Ex GST&#39; amount.
        /// </summary>
        /// <value>The the &#39;Ex GST&#39; amount.</value>
        [DataMember(Name="AmountExTax", EmitDefaultValue=false)]
        public double? AmountExTax { get; set; }

        /// <summary>
        /// The the &#39;Inc GST&#39; amount.
        /// </summary>
        /// <value>The the &#39;Inc GST&#39; amount.</value>
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }

        /// <summary>
        /// The tax inclusive value amount.
        /// </summary>
        /// <value>The tax inclusive value amount.</value>
        [DataMember(Name="AmountTax", EmitDefaultValue=false)]
        public double? AmountTax { get; set; }

        /// <summary>
        /// The transaction row version.
        /// </summary>
        /// <value>The transaction row version.</value>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }

        /// <summary>
        /// The transaction staff item identifier.
        /// </summary>
        /// <value>The transaction staff item identifier.</value>
        [DataMember(Name="StaffGUID", EmitDefaultValue=false)]
        public Guid? StaffGUID { get; set; }

        /// <summary>
        /// Gets or Sets TaxSplits
        /// </summary>
        [DataMember(Name="TaxSplits", EmitDefaultValue=false)]
        public List<InvoiceItemsTaxSplitLADSO> TaxSplits { get; set; }
    }
}
