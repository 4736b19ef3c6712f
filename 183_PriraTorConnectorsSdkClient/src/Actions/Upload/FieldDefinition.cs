/*
 * Describes one upload target field definition in two forms: a getter-only view and a mutable form
 * with setters over the same properties. The mutable interface does not extend the read-only one,
 * so an implementation that serves both roles must implement each. ITargetField.Definition hands
 * out the read-only form.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    public interface IReadOnlyTargetFieldDefinition : IReadOnlyFieldDefinitionObject
    {
        string StaticValueDefault { get; }

        bool DefaultToStaticValue { get; }

        IEnumerable<string> FieldTypes { get; }

        string DefaultFieldType { get; }

        int SystemMaxLength { get; }

        int UserMaxLengthDefault { get; }

        ValueRequiredTypes ValueRequired { get; }

        ValueRequiredTypes ValueRequiredDefault { get; }

        bool IsCustomLookup { get; }
    }


    public interface ITargetFieldDefinition : IFieldDefinitionObject
    {
        string StaticValueDefault { get; set; }

        bool DefaultToStaticValue { get; set; }

        IEnumerable<string> FieldTypes { get; set; }

        string DefaultFieldType { get; set; }

        int SystemMaxLength { get; set; }

        int UserMaxLengthDefault { get; set; }

        ValueRequiredTypes ValueRequired { get; set; }

        ValueRequiredTypes ValueRequiredDefault { get; set; }

        bool IsCustomLookup { get; set; }
    }
}
