namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Shared by field and field set definitions, which ObjectType tells apart.
    /// </summary>
    public interface IFieldDefinitionObject
    {
        string Name { get; }

        FieldDefinitionObjectTypes ObjectType { get; }

        bool IsUserCustom { get; }

        string TemplateName { get; }
    }
}
