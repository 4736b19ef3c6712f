/*
 * One critical date within a scheme, with camelCase wire names mapped to its properties and every
 * member omitted from the output when null. It shares several fields with CriticalDate, such as
 * confirmStatus, isConfirmable, order and the calculation table and field ids, and adds scheme,
 * region, property name and default flags.
 */
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CriticalDatesObject
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// Holds the id of the owning scheme as a string; nothing here checks that it matches the
        /// Id of the enclosing CriticalDateSchemesObject.
        /// </summary>
        [DataMember(Name = "criticalDateSchemeId", EmitDefaultValue = false)]
        public string CriticalDateSchemeId { get; set; }

        [DataMember(Name = "region", EmitDefaultValue = false)]
        public string Region { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "displayName", EmitDefaultValue = false)]
        public string DisplayName { get; set; }

        [DataMember(Name = "propertyName", EmitDefaultValue = false)]
        public string PropertyName { get; set; }

        [DataMember(Name = "confirmStatus", EmitDefaultValue = false)]
        public string ConfirmStatus { get; set; }

        [DataMember(Name = "isConfirmable", EmitDefaultValue = false)]
        public bool? IsConfirmable { get; set; }

        [DataMember(Name = "order", EmitDefaultValue = false)]
        public int? Order { get; set; }

        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public bool? DeleteCode { get; set; }

        [DataMember(Name = "calculationTableId", EmitDefaultValue = false)]
        public string CalculationTableId { get; set; }

        [DataMember(Name = "calculationFieldId", EmitDefaultValue = false)]
        public string CalculationFieldId { get; set; }

        /// <summary>
        /// The wire key is the lowercase default, while the property is Default; the attribute Name
        /// supplies the lowercase key.
        /// </summary>
        [DataMember(Name = "default", EmitDefaultValue = false)]
        public bool? Default { get; set; }
    }
}
