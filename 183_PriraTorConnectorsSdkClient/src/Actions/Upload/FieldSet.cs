/*
 * Forms a tree of upload field objects. Each object knows its name, its ignored flag, its parent
 * set and the root set. A set is itself a field object and a view over its children, split into
 * fields and sub-sets, and each of those again into builtin and custom.
 */
namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    public interface IFieldObject
    {
        string Name { get; }

        bool IsIgnored { get; }

        IFieldSet Root { get; }

        IFieldSet Parent { get; }
    }


    public interface IFieldSet : IFieldObject, IFieldsView<IFieldObject>
    {
        IReadOnlyFieldSetDefinition Definition { get; }

        IFieldsView<ITargetField> Fields { get; }

        IFieldsView<ITargetField> BuiltinFields { get; }

        IFieldsView<ITargetField> CustomFields { get; }

        IFieldsView<IFieldSet> FieldSets { get; }

        IFieldsView<IFieldSet> BuiltinFieldSets { get; }

        IFieldsView<IFieldSet> CustomFieldSets { get; }
    }
}
