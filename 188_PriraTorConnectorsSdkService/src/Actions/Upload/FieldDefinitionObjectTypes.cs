/*
 * Tells a field definition apart from a field set definition; None, with value 0, is the default.
 */
namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    public enum FieldDefinitionObjectTypes
    {
        None,
        Field,
        FieldSet,
    }
}
