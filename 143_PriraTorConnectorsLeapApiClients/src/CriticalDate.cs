/*
 * A critical date with camelCase wire names, such as id and displayName, mapped to PascalCase
 * properties by each DataMember Name. Every member is nullable and dropped when null.
 */
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CriticalDate
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// Date is a string, so it is passed through as given, with no parsing or format applied by
        /// this class.
        /// </summary>
        [DataMember(Name = "date", EmitDefaultValue = false)]
        public string Date { get; set; }

        /// <summary>
        /// Confirmed, IsConfirmable and AutoCalc are bool?, so an explicit false is written while
        /// null is left out.
        /// </summary>
        [DataMember(Name = "confirmed", EmitDefaultValue = false)]
        public bool? Confirmed { get; set; }

        [DataMember(Name = "confirmStatus", EmitDefaultValue = false)]
        public string ConfirmStatus { get; set; }

        [DataMember(Name = "order", EmitDefaultValue = false)]
        public int? Order { get; set; }

        [DataMember(Name = "status", EmitDefaultValue = false)]
        public string Status { get; set; }

        [DataMember(Name = "isConfirmable", EmitDefaultValue = false)]
        public bool? IsConfirmable { get; set; }

        [DataMember(Name = "displayName", EmitDefaultValue = false)]
        public string DisplayName { get; set; }

        [DataMember(Name = "calculationFieldId", EmitDefaultValue = false)]
        public string CalculationFieldId { get; set; }

        [DataMember(Name = "calculationTableId", EmitDefaultValue = false)]
        public string CalculationTableId { get; set; }

        [DataMember(Name = "autoCalc", EmitDefaultValue = false)]
        public bool? AutoCalc { get; set; }
    }
}
