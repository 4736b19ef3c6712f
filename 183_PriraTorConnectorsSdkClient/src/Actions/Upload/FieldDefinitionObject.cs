namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// None marks an object that is neither a field nor a field set.
    /// </summary>
    public enum FieldDefinitionObjectTypes
    {
        None = 0,

        Field = 1,

        FieldSet = 2,

        // The name the host and its callers use for Field.
        TargetField = Field,
        // Names Core (110) uses; new members.
        Target = 4,
    }


    public interface IReadOnlyFieldDefinitionObject
    {
        string Name { get; }

        FieldDefinitionObjectTypes ObjectType { get; }

        bool IsUserCustom { get; }

        /// <summary>
        /// Names the template the object was created from.
        /// </summary>
        string TemplateName { get; }
    }


    /// <summary>
    /// Editable-side twin of IReadOnlyFieldDefinitionObject, with the same members.
    /// </summary>
    public interface IFieldDefinitionObject
    {
        string Name { get; }

        FieldDefinitionObjectTypes ObjectType { get; }

        bool IsUserCustom { get; }

        string TemplateName { get; }
    }
}
