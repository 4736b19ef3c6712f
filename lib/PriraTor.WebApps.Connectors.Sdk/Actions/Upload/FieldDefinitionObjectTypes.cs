/*
 * Tags an upload field definition as a target field, a field set, or undefined.
 */
namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    public enum FieldDefinitionObjectTypes
    {
        Undefined,
        TargetField,
        FieldSet,
    }
}
