using System.Net.Http;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Group
    /// </summary>
    [DataContract]
    public class OfficeInvoiceV2Group {
        /// <summary>
        /// Items
        /// </summary>
        /// <value>Items</value>
        [DataMember(Name="Items", EmitDefaultValue=false)]
        public List<OfficeInvoiceV2Item> Items { get; set; }

        /// <summary>
        /// Group line number
        /// </summary>
        /// <value>Group line number</value>
        [DataMember(Name="lineNumber", EmitDefaultValue=false)]
        public string LineNumber { get; set; }

        /// <summary>
        /// Invoice date
        /// </summary>
        /// <value>Invoice date</value>
        [DataMember(Name="date", EmitDefaultValue=false)]
        public string Date { get; set; }

        /// <summary>
        /// Invoice number
        /// </summary>
        /// <value>Invoice number</value>
        [DataMember(Name="transactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }

        /// <summary>
        /// Group name or description
        /// </summary>
        /// <value>Group name or description</value>
        [DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Group heading item ID
        /// </summary>
        /// <value>Group heading item ID</value>
        [DataMember(Name="invoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }

        /// <summary>
        /// Indicate whether is expanded or not
        /// </summary>
        /// <value>Indicate whether is expanded or not</value>
        [DataMember(Name="expanded", EmitDefaultValue=false)]
        public bool? Expanded { get; set; }

        /// <summary>
        /// Total amount group incl. tax
        /// </summary>
        /// <value>Total amount group incl. tax</value>
        [DataMember(Name="totalIncTax", EmitDefaultValue=false)]
        public double? TotalIncTax { get; set; }

        /// <summary>
        /// Total amount group excl. tax
        /// </summary>
        /// <value>Total amount group excl. tax</value>
        [DataMember(Name="totalExTax", EmitDefaultValue=false)]
        public double? TotalExTax { get; set; }

        /// <summary>
        /// Total tax amount group tax
        /// </summary>
        /// <value>Total tax amount group tax</value>
        [DataMember(Name="totalTax", EmitDefaultValue=false)]
        public double? TotalTax { get; set; }

        /// <summary>
        /// Total fees amount group incl. tax
        /// </summary>
        /// <value>Total fees amount group incl. tax</value>
        [DataMember(Name="totalFeeIncTax", EmitDefaultValue=false)]
        public double? TotalFeeIncTax { get; set; }

        /// <summary>
        /// Total fees amount group excl. tax
        /// </summary>
        /// <value>Total fees amount group excl. tax</value>
        [DataMember(Name="totalFeeExTax", EmitDefaultValue=false)]
        public double? TotalFeeExTax { get; set; }

        /// <summary>
        /// Total disbursement and cost recovery amount group incl. tax
        /// </summary>
        /// <value>Total disbursement and cost recovery amount group incl. tax</value>
        [DataMember(Name="totalDisbIncTax", EmitDefaultValue=false)]
        public double? TotalDisbIncTax { get; set; }

        /// <summary>
        /// Total disbursement and cost recovery amount group excl. tax
        /// </summary>
        /// <value>Total disbursement and cost recovery amount group excl. tax</value>
        [DataMember(Name="totalDisbExTax", EmitDefaultValue=false)]
        public double? TotalDisbExTax { get; set; }

    }
}
