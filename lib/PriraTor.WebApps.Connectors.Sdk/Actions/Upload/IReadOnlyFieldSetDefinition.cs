/*
 * Describes a field set for reading: its required-value rules, allowed field types, templates and
 * nested children, each reachable by name or by position.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Get-only mirror of IFieldSetDefinition without the add methods; children are read-only too.
    /// </summary>
    public interface IReadOnlyFieldSetDefinition : IReadOnlyFieldDefinitionObject, IFieldsView<IReadOnlyFieldDefinitionObject>
    {
        /// <summary>
        /// Gives only the fields; indexing the set itself yields fields and field sets together.
        /// </summary>
        IFieldsView<IReadOnlyTargetFieldDefinition> Fields { get; }

        IFieldsView<IReadOnlyFieldSetDefinition> FieldSets { get; }

        bool AllowArbitraryFieldNameEntry { get; }

        IEnumerable<string> AvailableFieldTypes { get; }

        ValueRequiredTypes ValueRequired { get; }

        ValueRequiredTypes ValueRequiredDefault { get; }

       /// <summary>
       /// Field sets listed here can be handed to ICustomFields.AddFieldSet as the template to
       /// copy.
       /// </summary>
       IReadOnlyFieldTemplates Templates { get; }
    }
}
