namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Is itself an IFieldObject, so field sets nest; Fields and FieldSets also split into builtin
    /// and custom views.
    /// </summary>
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
