using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// The body for creating a matter. Every member is nullable and left out of the JSON when null,
    /// so a sparse object sends only the fields that were set. Note _File serialises as "file"; the
    /// underscore is only on the C# name. InvoiceFixedAmount is a double, so money values carry
    /// binary floating-point rounding, for example 0.1 + 0.2 gives 0.30000000000000004.
    /// </summary>
    [DataContract]
    public class MattersWriteCreateMatter {
        /// <summary>
        /// A list of associated definable tables to attach to the matter.
        /// </summary>
        /// <value>A list of associated definable tables to attach to the matter.</value>
        [DataMember(Name="definableTables", EmitDefaultValue=false)]
        public List<MattersWriteDefinableTable> DefinableTables { get; set; }

        /// <summary>
        /// A list of associated matter cards.
        /// </summary>
        /// <value>A list of associated matter cards.</value>
        [DataMember(Name="cards", EmitDefaultValue=false)]
        public List<MattersWriteCard> Cards { get; set; }

        /// <summary>
        /// The matter type identifier.
        /// </summary>
        /// <value>The matter type identifier.</value>
        [DataMember(Name="matterTypeId", EmitDefaultValue=false)]
        public string MatterTypeId { get; set; }

        /// <summary>
        /// If true, indicates that the matter is deleted.
        /// </summary>
        /// <value>If true, indicates that the matter is deleted.</value>
        [DataMember(Name="deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// If true, indicates that the matter is a Template Matter.
        /// </summary>
        /// <value>If true, indicates that the matter is a Template Matter.</value>
        [DataMember(Name="noFileCreated", EmitDefaultValue=false)]
        public bool? NoFileCreated { get; set; }

        /// <summary>
        /// Gets or Sets Financial
        /// </summary>
        [DataMember(Name="financial", EmitDefaultValue=false)]
        public MattersWriteFinancial Financial { get; set; }

        /// <summary>
        /// The state of the matter
        /// </summary>
        /// <value>The state of the matter</value>
        [DataMember(Name="state", EmitDefaultValue=false)]
        public string State { get; set; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name="title", EmitDefaultValue=false)]
        public MattersWriteTitle Title { get; set; }

        /// <summary>
        /// Gets or Sets Substitution
        /// </summary>
        [DataMember(Name="substitution", EmitDefaultValue=false)]
        public MattersWriteSubstitution Substitution { get; set; }

        /// <summary>
        /// If specified, this property will override the default &#39;Matter Description&#39; field and values from the &#39;Other Side&#39; and &#39;Client&#39; fields that would otherwise be used to determine the Title field for the Matter.
        /// </summary>
        /// <value>If specified, this property will override the default &#39;Matter Description&#39; field and values from the &#39;Other Side&#39; and &#39;Client&#39; fields that would otherwise be used to determine the Title field for the Matter.</value>
        [DataMember(Name="customDescription", EmitDefaultValue=false)]
        public string CustomDescription { get; set; }

        /// <summary>
        /// A list of custom critical dates
        /// </summary>
        /// <value>A list of custom critical dates</value>
        [DataMember(Name="criticalDates", EmitDefaultValue=false)]
        public List<MattersWriteCriticalDate> CriticalDates { get; set; }

        /// <summary>
        /// Gets or Sets File
        /// </summary>
        [DataMember(Name="file", EmitDefaultValue=false)]
        public MattersWriteFile _File { get; set; }

        /// <summary>
        /// Gets or Sets Staff
        /// </summary>
        [DataMember(Name="staff", EmitDefaultValue=false)]
        public MattersWriteStaff Staff { get; set; }

        /// <summary>
        /// Billing option; if true, indicates that the matter to be invoiced with a fixed amount.
        /// </summary>
        /// <value>Billing option; if true, indicates that the matter to be invoiced with a fixed amount.</value>
        [DataMember(Name="invoiceFixed", EmitDefaultValue=false)]
        public bool? InvoiceFixed { get; set; }

        /// <summary>
        /// Elective Costs; Fixed Fee; The &#39;Ex GST&#39; fixed invoice amount.
        /// </summary>
        /// <value>Elective Costs; Fixed Fee; The &#39;Ex GST&#39; fixed invoice amount.</value>
        [DataMember(Name="invoiceFixedAmount", EmitDefaultValue=false)]
        public double? InvoiceFixedAmount { get; set; }

        /// <summary>
        /// Used to specify the associated card that made the referral, for example the client, other party, other contact, or lender.
        /// </summary>
        /// <value>Used to specify the associated card that made the referral, for example the client, other party, other contact, or lender.</value>
        [DataMember(Name="referrerCard", EmitDefaultValue=false)]
        public MattersWriteReferrerCard ReferrerCard { get; set; }

        /// <summary>
        /// If true, the matter is exempt form taxation and the Legal Costs card will have its Tax Free flag set to the same value.
        /// </summary>
        /// <value>If true, the matter is exempt form taxation and the Legal Costs card will have its Tax Free flag set to the same value.</value>
        [DataMember(Name="taxFree", EmitDefaultValue=false)]
        public bool? TaxFree { get; set; }

        /// <summary>
        /// Gets or Sets Acl
        /// </summary>
        [DataMember(Name="acl", EmitDefaultValue=false)]
        public MattersWriteAcl Acl { get; set; }

        /// <summary>
        /// Gets or Sets Archive
        /// </summary>
        [DataMember(Name="archive", EmitDefaultValue=false)]
        public MattersWriteArchive Archive { get; set; }
    }
}
