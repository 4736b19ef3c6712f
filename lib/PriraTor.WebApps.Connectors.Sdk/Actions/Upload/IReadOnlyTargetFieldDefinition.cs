using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    public interface IReadOnlyTargetFieldDefinition : IReadOnlyFieldDefinitionObject
    {
        string StaticValueDefault { get; }

        bool DefaultToStaticValue { get; }

        IEnumerable<string> FieldTypes { get; }

        string DefaultFieldType { get; }

        /// <summary>
        /// Two separate length values: a system limit and a per-user default.
        /// </summary>
        int SystemMaxLength { get; }

        int UserMaxLengthDefault { get; }

        ValueRequiredTypes ValueRequired { get; }

        ValueRequiredTypes ValueRequiredDefault { get; }

        /// <summary>
        /// Whether the user can browse the values this field may take.
        /// </summary>
        bool IsBrowsable { get; }
    }
}
