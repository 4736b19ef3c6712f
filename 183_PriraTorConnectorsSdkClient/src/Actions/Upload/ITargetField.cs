/*
 * One upload field's settable value and selected type, tied to its read-only definition.
 */
namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    public interface ITargetField : IFieldObject
    {
        IReadOnlyTargetFieldDefinition Definition { get; }

        string Value { get; set; }

        string SelectedType { get; set; }
    }
}
