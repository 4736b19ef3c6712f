namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// The read-only templates exposed by ICustomFields and IReadOnlyFieldSetDefinition.
    /// </summary>
    public interface IReadOnlyFieldTemplates : IFieldsView<IReadOnlyFieldDefinitionObject>
    {
        IFieldsView<IReadOnlyTargetFieldDefinition> Fields { get; }

        IFieldsView<IReadOnlyFieldSetDefinition> FieldSets { get; }
    }
}
