namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Encapulates an upload target field.
    /// 
    /// Includes entity value and selected type (if available)
    /// as well as definition of field and possible types for that field (if available)
    /// </summary>
    public interface ITargetField : IFieldObject
    {
        IReadOnlyTargetFieldDefinition Definition { get; }

        /// <summary>
        /// Value and SelectedType are settable per field, while Definition stays read-only.
        /// </summary>
        new string Value { get; set; }

        string SelectedType { get; set; }
    }
}
