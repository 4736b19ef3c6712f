using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Settable counterpart of IReadOnlyTargetFieldDefinition; the AddField methods return it, with
    /// arguments named after these properties.
    /// </summary>
    public interface ITargetFieldDefinition : IFieldDefinitionObject
    {
        string StaticValueDefault { get; set; }

        /// <summary>
        /// whether default value should be static or a dynamic one
        /// i.e. a generated GUID or current timestamp
        /// </summary>
        bool DefaultToStaticValue { get; set; }

        /// <summary>
        /// FieldTypes lists the type names offered; DefaultFieldType is held separately as a
        /// string.
        /// </summary>
        IEnumerable<string> FieldTypes { get; set; }

        string DefaultFieldType { get; set; }

        int SystemMaxLength { get; set; }

        int UserMaxLengthDefault { get; set; }

        /// <summary>
        /// new target should be set to optional as default limit
        /// </summary>
        ValueRequiredTypes ValueRequired { get; set; }

        /// <summary>
        /// new target should be set to optional as default limit
        /// </summary>
        ValueRequiredTypes ValueRequiredDefault { get; set; }

        /// <summary>
        /// Whether the user can browse the values this field may take.
        /// </summary>
        bool IsBrowsable { get; set; }
    }
}
