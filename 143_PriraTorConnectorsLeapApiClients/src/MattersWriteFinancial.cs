using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Financial defaults for the Legal Costs card. The amounts are doubles and are sent as given.
    /// Nothing here derives or checks the GST figures against the estimate amounts, so the caller
    /// has to keep them consistent.
    /// </summary>
    [DataContract]
    public class MattersWriteFinancial {
        /// <summary>
        /// If true, indicates that the initial estimate in the Legal Costs card is under provisioned.
        /// </summary>
        /// <value>If true, indicates that the initial estimate in the Legal Costs card is under provisioned.</value>
        [DataMember(Name="estimateWarning", EmitDefaultValue=false)]
        public bool? EstimateWarning { get; set; }

        /// <summary>
        /// The default costs estimate value on the Legal Costs card.
        /// </summary>
        /// <value>The default costs estimate value on the Legal Costs card.</value>
        [DataMember(Name="costsEstimate", EmitDefaultValue=false)]
        public double? CostsEstimate { get; set; }

        /// <summary>
        /// The default costs estimate GST value on the Legal Costs card.
        /// </summary>
        /// <value>The default costs estimate GST value on the Legal Costs card.</value>
        [DataMember(Name="costsEstimateGST", EmitDefaultValue=false)]
        public double? CostsEstimateGST { get; set; }

        /// <summary>
        /// The default disbursements estimate value on the Legal Costs card.
        /// </summary>
        /// <value>The default disbursements estimate value on the Legal Costs card.</value>
        [DataMember(Name="disbursementsEstimate", EmitDefaultValue=false)]
        public double? DisbursementsEstimate { get; set; }

        /// <summary>
        /// The default disbursements estimate GST value on the Legal Costs card.
        /// </summary>
        /// <value>The default disbursements estimate GST value on the Legal Costs card.</value>
        [DataMember(Name="disbursementsEstimateGST", EmitDefaultValue=false)]
        public double? DisbursementsEstimateGST { get; set; }

        /// <summary>
        /// Gets or Sets CostAgreement
        /// </summary>
        [DataMember(Name="costAgreement", EmitDefaultValue=false)]
        public MattersWriteCostAgreement CostAgreement { get; set; }
    }
}
