using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Represents bank account addition transaction.
    /// </summary>
    [DataContract]
    public class BankAccountAddition {
        /// <summary>
        /// Addition guid identifier(auto - generated GUID).
        /// </summary>
        /// <value>Addition guid identifier(auto - generated GUID).</value>
        [DataMember(Name="AdditionGUID", EmitDefaultValue=false)]
        public Guid? AdditionGUID { get; set; }

        /// <summary>
        /// Bank account guid identifier(auto - generated GUID).
        /// </summary>
        /// <value>Bank account guid identifier(auto - generated GUID).</value>
        [DataMember(Name="BankAccountGUID", EmitDefaultValue=false)]
        public Guid? BankAccountGUID { get; set; }

        /// <summary>
        /// Addition date.
        /// </summary>
        /// <value>Addition date.</value>
        [DataMember(Name="AdditionDate", EmitDefaultValue=false)]
        public DateTime? AdditionDate { get; set; }

        /// <summary>
        /// Amount of the addition.
        /// </summary>
        /// <value>Amount of the addition.</value>
        [DataMember(Name="Amount", EmitDefaultValue=false)]
        public double? Amount { get; set; }

        /// <summary>
        /// Addition reason.
        /// </summary>
        /// <value>Addition reason.</value>
        [DataMember(Name="Reason", EmitDefaultValue=false)]
        public string Reason { get; set; }

        /// <summary>
        /// Imported from.
        /// </summary>
        /// <value>Imported from.</value>
        [DataMember(Name="ImportedFrom", EmitDefaultValue=false)]
        public string ImportedFrom { get; set; }
    }
}
