namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Same members as IFieldDefinitionObject, but the two interfaces are unrelated types.
    /// </summary>
    public interface IReadOnlyFieldDefinitionObject
    {
        string Name { get; }

        FieldDefinitionObjectTypes ObjectType { get; }

        bool IsUserCustom { get; }

        string TemplateName { get; }
    }
}
